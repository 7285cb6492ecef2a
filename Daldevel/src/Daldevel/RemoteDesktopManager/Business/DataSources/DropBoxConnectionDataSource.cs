using System.Xml.Serialization;
using CloudDrives;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>A file of entries in a Dropbox account, signed in with the source's user name and password.</summary>
    [Serializable]
    public class DropBoxConnectionDataSource : RemoteFileConnectionDataSource
    {
        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.Dropbox;

        [XmlIgnore]
        public override bool IsReady => base.IsReady && !string.IsNullOrWhiteSpace(UserName);

        protected override byte[] Download()
        {
            return CloudDrive.Dropbox.Download(UserName, Password, FilePath);
        }

        protected override void Upload(byte[] data)
        {
            CloudDrive.Dropbox.Upload(UserName, Password, FilePath, data);
        }
    }
}
