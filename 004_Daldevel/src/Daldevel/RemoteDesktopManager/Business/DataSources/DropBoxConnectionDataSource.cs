using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>A file of entries in a Dropbox account (settings only).</summary>
    [Serializable]
    public class DropBoxConnectionDataSource : RemoteFileConnectionDataSource
    {
        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.Dropbox;
    }
}
