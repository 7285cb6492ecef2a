using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>What the signed-in user may do with the entries of an engine.</summary>
    public partial class ConnectionEngineSecurity
    {
        private readonly ConnectionEngine engine;

        public ConnectionEngineSecurity(ConnectionEngine engine)
        {
            this.engine = engine;
        }
    }
}
