namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How an entry (or the VPN before it) is being opened.
    /// </summary>
    public class OpenConnectionParameter
    {
        public OpenConnectionMode Mode { get; set; } = OpenConnectionMode.Normal;
    }
}
