namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The vault account behind a CyberArk entry (<see cref="Connection.CyberArkAccount"/>).</summary>
    [Serializable]
    public class CyberArkAccountConnection
    {
        public string Name { get; set; } = string.Empty;

        public string Address { get; set; } = string.Empty;

        public string Domain { get; set; } = string.Empty;

        public string PlatformID { get; set; } = string.Empty;
    }
}
