/*
 * Each transfer opens its own connection through Connect, configured from PassiveMode and UseSsl,
 * and disposes it when the transfer ends. Download treats a missing folder and a missing file
 * differently: a missing folder throws, a missing file returns null. A failed transfer throws
 * IOException, and Upload overwrites any file already at FilePath.
 */
using System.Xml.Serialization;
using FluentFTP;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>A file of entries on an FTP server, reached with the source's account (passive or active, FTPS when UseSsl).</summary>
    [Serializable]
    public class FtpConnectionDataSource : RemoteFileConnectionDataSource
    {
        /// <summary>
        /// Passive is the default; false switches Connect to active mode.
        /// </summary>
        public bool PassiveMode { get; set; } = true;

        public bool UseSsl { get; set; }

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.FTP;

        [XmlIgnore]
        protected override int DefaultPort => 21;

        [XmlIgnore]
        public override bool IsReady => base.IsReady && !string.IsNullOrWhiteSpace(Host);

        protected override byte[] Download()
        {
            using FtpClient client = Connect();
            // An empty Directory skips the folder check.
            if (!string.IsNullOrEmpty(Directory) && !client.DirectoryExists(Directory))
            {
                throw new DirectoryNotFoundException(string.Format("The folder {0} does not exist on the FTP server {1}.", Directory, Host));
            }

            if (!client.FileExists(FilePath))
            {
                return null;
            }

            // DownloadBytes reports failure through its result rather than by throwing, so the
            // false case is turned into an IOException here.
            return client.DownloadBytes(out byte[] data, FilePath) ? data : throw new IOException(string.Format("The file {0} could not be downloaded from the FTP server {1}.", FilePath, Host));
        }

        protected override void Upload(byte[] data)
        {
            using FtpClient client = Connect();
            if (client.UploadBytes(data, FilePath, FtpRemoteExists.Overwrite) == FtpStatus.Failed)
            {
                throw new IOException(string.Format("The file {0} could not be uploaded to the FTP server {1}.", FilePath, Host));
            }
        }

        private FtpClient Connect()
        {
            var client = new FtpClient(Host, UserName, Password, Port);
            client.Config.DataConnectionType = PassiveMode ? FtpDataConnectionType.AutoPassive : FtpDataConnectionType.AutoActive;
            // Explicit mode switches the plain connection to TLS after connecting; None sends
            // everything unencrypted.
            client.Config.EncryptionMode = UseSsl ? FtpEncryptionMode.Explicit : FtpEncryptionMode.None;
            try
            {
                client.Connect();
                return client;
            }
            catch
            {
                // The caller never receives a client that failed to connect, so it is disposed
                // here before the exception is rethrown.
                client.Dispose();
                throw;
            }
        }
    }
}
