namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    /// <summary>
    /// A session opened through a jump host on behalf of another; its close is logged by the
    /// session that jumped, not by this one.
    /// </summary>
    public class JumpedConnectionResult : ConnectionResult
    {
        public JumpedConnectionResult(Connection connection, Connection jumpHost, string dataSourceID = null)
            : base(connection, dataSourceID)
        {
            JumpHost = jumpHost;
        }

        public Connection JumpHost { get; }
    }
}
