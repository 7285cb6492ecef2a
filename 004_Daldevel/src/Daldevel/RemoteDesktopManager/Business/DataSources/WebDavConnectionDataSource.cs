using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A file of entries on a WebDAV server (settings only). Older versions kept the address in
    /// Host/Port/UseSsl/Username/Directory/FileName; DataSourceManager moves them into
    /// <see cref="WebDavConnection"/> and <see cref="Filename"/>.
    /// </summary>
    [Serializable]
    public class WebDavConnectionDataSource : RemoteFileConnectionDataSource
    {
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

        public override void DisableDataSourcePassword()
        {
            base.DisableDataSourcePassword();
            WebDavConnection.Password = string.Empty;
            WebDavConnection.AlwaysAskForPassword = true;
        }
    }
}
