using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>A file of entries on the vendor's online drive (sign-in refused here).</summary>
    [Serializable]
    public class DaldevelOnlineDriveConnectionDataSource : OnlineConnectionDataSource
    {
        /// <summary>The name of the drive file holding the entries.</summary>
        public string DriveFileName { get; set; } = string.Empty;

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.OnlineDrive;
    }
}
