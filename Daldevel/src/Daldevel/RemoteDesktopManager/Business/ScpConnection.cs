namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The SCP settings of an entry (<see cref="Connection.Scp"/>).</summary>
    [Serializable]
    public class ScpConnection : PrivateKeySettings
    {
        public ScpConnection Clone() => XmlCopy.Of(this);
    }
}
