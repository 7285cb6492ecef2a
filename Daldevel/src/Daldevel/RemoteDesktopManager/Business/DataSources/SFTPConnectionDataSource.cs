/*
 * Reads and writes the entries file on an SFTP server with SSH.NET, opening a new
 * password-authenticated connection for each download or upload and closing it when that transfer
 * ends.
 */
using System.Xml.Serialization;
using Renci.SshNet;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>A file of entries on an SFTP server, reached with the source's user name and password.</summary>
    [Serializable]
    public class SFTPConnectionDataSource : RemoteFileConnectionDataSource
    {
        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.SFTP;

        [XmlIgnore]
        protected override int DefaultPort => 22;

        [XmlIgnore]
        public override bool IsReady => base.IsReady && !string.IsNullOrWhiteSpace(Host);

        protected override byte[] Download()
        {
            using SftpClient client = Connect();
            // A missing folder is an error, but a missing file in an existing folder returns null,
            // which the remote-file base turns into an empty set of entries.
            if (!string.IsNullOrEmpty(Directory) && !client.Exists(Directory))
            {
                throw new DirectoryNotFoundException(string.Format("The folder {0} does not exist on the SFTP server {1}.", Directory, Host));
            }

            return client.Exists(FilePath) ? client.ReadAllBytes(FilePath) : null;
        }

        protected override void Upload(byte[] data)
        {
            using SftpClient client = Connect();
            using var stream = new MemoryStream(data);
            // true lets the upload replace the existing file, since each save writes the whole
            // file.
            client.UploadFile(stream, FilePath, true);
        }

        private SftpClient Connect()
        {
            var client = new SftpClient(Host, Port > 0 ? Port : DefaultPort, UserName, Password);
            try
            {
                client.Connect();
                return client;
            }
            catch
            {
                // A failed connect disposes the client before rethrowing; on success the caller
                // owns and disposes it.
                client.Dispose();
                throw;
            }
        }
    }
}
