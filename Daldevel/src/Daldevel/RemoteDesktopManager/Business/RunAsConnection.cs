namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The account an entry's program is started under (<see cref="Connection.RunAsConnection"/>).</summary>
    [Serializable]
    public class RunAsConnection
    {
        public string CredentialConnectionID { get; set; } = string.Empty;
    }
}
