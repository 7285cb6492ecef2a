using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>A file of entries on an FTP server (settings only).</summary>
    [Serializable]
    public class FtpConnectionDataSource : RemoteFileConnectionDataSource
    {
        public bool PassiveMode { get; set; } = true;

        public bool UseSsl { get; set; }

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.FTP;

        [XmlIgnore]
        protected override int DefaultPort => 21;
    }
}
