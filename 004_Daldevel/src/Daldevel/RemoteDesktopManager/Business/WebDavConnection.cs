namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The WebDAV settings of an entry (<see cref="Connection.WebDav"/>).</summary>
    [Serializable]
    public class WebDavConnection : PrivateKeySettings
    {
        public WebDavConnection Clone() => XmlCopy.Of(this);
    }
}
