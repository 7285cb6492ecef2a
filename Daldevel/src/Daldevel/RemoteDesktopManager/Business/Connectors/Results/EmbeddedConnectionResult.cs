namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    /// <summary>
    /// A session shown inside the application; it is closed when its view closes it.
    /// </summary>
    public class EmbeddedConnectionResult : ConnectionResult
    {
        public EmbeddedConnectionResult(Connection connection, string dataSourceID = null)
            : base(connection, dataSourceID)
        {
        }

        public override bool IsOpenedEmbedded => true;
    }
}
