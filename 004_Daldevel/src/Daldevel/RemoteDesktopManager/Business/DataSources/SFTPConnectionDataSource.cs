using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>A file of entries on an SFTP server (settings only).</summary>
    [Serializable]
    public class SFTPConnectionDataSource : RemoteFileConnectionDataSource
    {
        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.SFTP;

        [XmlIgnore]
        protected override int DefaultPort => 22;
    }
}
