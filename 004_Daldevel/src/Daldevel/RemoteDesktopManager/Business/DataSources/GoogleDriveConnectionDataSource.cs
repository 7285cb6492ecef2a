using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>A file of entries in a Google Drive account (settings only).</summary>
    [Serializable]
    public class GoogleDriveConnectionDataSource : RemoteFileConnectionDataSource
    {
        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.GoogleDrive;
    }
}
