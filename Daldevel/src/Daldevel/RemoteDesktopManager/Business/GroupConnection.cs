namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The settings of a folder entry (<see cref="Connection.GroupDetails"/>).</summary>
    [Serializable]
    public class GroupConnection
    {
        public GroupConnectionType GroupType { get; set; }

        public string ConnectionSubType { get; set; } = string.Empty;
    }
}
