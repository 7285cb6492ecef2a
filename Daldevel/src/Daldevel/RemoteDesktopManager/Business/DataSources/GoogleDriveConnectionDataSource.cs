using System.Xml.Serialization;
using CloudDrives;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>A file of entries in a Google Drive account, signed in with the source's user name and password.</summary>
    [Serializable]
    public class GoogleDriveConnectionDataSource : RemoteFileConnectionDataSource
    {
        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.GoogleDrive;

        [XmlIgnore]
        public override bool IsReady => base.IsReady && !string.IsNullOrWhiteSpace(UserName);

        protected override byte[] Download()
        {
            return CloudDrive.GoogleDrive.Download(UserName, Password, FilePath);
        }

        protected override void Upload(byte[] data)
        {
            CloudDrive.GoogleDrive.Upload(UserName, Password, FilePath, data);
        }
    }
}
