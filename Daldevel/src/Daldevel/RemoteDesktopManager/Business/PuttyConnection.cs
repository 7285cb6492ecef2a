namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The PuTTY settings of an entry (<see cref="Connection.Putty"/>).</summary>
    [Serializable]
    public class PuttyConnection : PrivateKeySettings
    {
        public PuttyConnection Clone() => XmlCopy.Of(this);
    }
}
