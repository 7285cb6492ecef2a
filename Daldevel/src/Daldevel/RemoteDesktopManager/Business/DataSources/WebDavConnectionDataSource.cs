using System.Xml.Serialization;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A file of entries on a WebDAV server, read and written through <see cref="WebDavHelper"/>.
    /// Older versions kept the address in Host/Port/UseSsl/Username/Directory/FileName;
    /// DataSourceManager moves them into <see cref="WebDavConnection"/> and <see cref="Filename"/>.
    /// </summary>
    [Serializable]
    public class WebDavConnectionDataSource : RemoteFileConnectionDataSource
    {
        private WebDavHelper helper;

        /// <summary>The path of the file on the server.</summary>
        public string Filename { get; set; } = string.Empty;

        public WebDavConnection WebDavConnection { get; set; } = new WebDavConnection();

        public bool UseSsl { get; set; }

        /// <summary>The legacy user name (see <see cref="RemoteConnectionDataSource.UserName"/>).</summary>
        [XmlIgnore]
        public string Username
        {
            get => UserName;
            set => UserName = value;
        }

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.WebDav;

        [XmlIgnore]
        protected override int DefaultPort => 80;

        /// <summary>Ready once the server and the path of the file are set.</summary>
        [XmlIgnore]
        public override bool IsReady => !string.IsNullOrWhiteSpace(Filename) && !string.IsNullOrWhiteSpace(WebDavConnection.Host);

        public override void DisableDataSourcePassword()
        {
            base.DisableDataSourcePassword();
            WebDavConnection.Password = string.Empty;
            WebDavConnection.AlwaysAskForPassword = true;
        }

        protected override byte[] Download()
        {
            WebDavHelper connected = Connect();
            if (!connected.GetConnections())
            {
                throw new InvalidOperationException(MsgResources.UnableToLoadTheData + Environment.NewLine + Environment.NewLine + MsgResources.ErrorTryingToDownloadTheFilePleaseMakeSureThePathExistsAndIsCorrect);
            }

            return connected.DownloadedItem;
        }

        protected override void Upload(byte[] data)
        {
            if (!Connect().SaveConnection(data))
            {
                throw new InvalidOperationException(MsgResources.ErrorInSave + Environment.NewLine + Environment.NewLine + MsgResources.ErrorTryingToDownloadTheFilePleaseMakeSureThePathExistsAndIsCorrect);
            }
        }

        /// <summary>The file is read again only when the server lists it as changed since the last read.</summary>
        protected override bool NeedsRefresh()
        {
            return helper == null || helper.NeedsRefresh();
        }

        /// <summary>The helper of the file, connected to the server with the source's account; a refused connection throws with the server's reason.</summary>
        private WebDavHelper Connect()
        {
            if (helper == null)
            {
                int slash = Filename.LastIndexOf('/');
                helper = new WebDavHelper { DirectoryName = slash > 0 ? Filename.Substring(0, slash) : "/" };
                helper.CompleteDirectories = Filename.Substring(slash + 1);
            }

            CompletionCode code = helper.Connect(WebDavConnection.Host, WebDavConnection.Port, WebDavConnection.UseSsl, WebDavConnection.UserName, WebDavConnection.Password);
            if (code != CompletionCode.Success)
            {
                throw new InvalidOperationException(MsgResources.UnableToLoadTheData + Environment.NewLine + Environment.NewLine + code);
            }

            return helper;
        }
    }
}
