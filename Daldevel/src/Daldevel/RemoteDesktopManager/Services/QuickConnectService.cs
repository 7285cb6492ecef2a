/*
 * Forwards a quick-connect request to the static QuickConnectManager and returns its boolean
 * result unchanged.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using Daldevel.RemoteDesktopManager.Services.Managers;

    public class QuickConnectService : IQuickConnectService
    {
        public string ServiceName => "QuickConnectService";

        public bool QuickConnect(QuickConnectParameter parameter)
        {
            return QuickConnectManager.QuickConnect(parameter);
        }
    }
}
