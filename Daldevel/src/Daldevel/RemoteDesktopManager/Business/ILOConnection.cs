namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The settings of a server management board entry (<see cref="Connection.ILO"/>).</summary>
    [Serializable]
    public class ILOConnection
    {
        public ILOVersion Version { get; set; }
    }
}
