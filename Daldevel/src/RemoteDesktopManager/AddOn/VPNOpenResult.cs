namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// What a VPN add-on reports after opening: the name to close it by later.
    /// </summary>
    public class VPNOpenResult
    {
        public VPNOpenResult(string vpnName)
        {
            VPNName = vpnName ?? string.Empty;
        }

        public string VPNName { get; }
    }
}
