using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>Entries kept by the vendor's online backup/online service account (sign-in refused here).</summary>
    [Serializable]
    public class RDMOConnectionDataSource : OnlineConnectionDataSource
    {
        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.Online;
    }
}
