namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The file transfer (FTP, SFTP, ...) settings of an entry (<see cref="Connection.Ftp"/>).</summary>
    [Serializable]
    public class FtpConnection : PrivateKeySettings
    {
        public FtpConnection Clone() => XmlCopy.Of(this);
    }
}
