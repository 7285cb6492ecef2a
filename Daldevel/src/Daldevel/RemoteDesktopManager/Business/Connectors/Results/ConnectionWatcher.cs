using System;

namespace Daldevel.RemoteDesktopManager.Business.Connectors.Results
{
    /// <summary>
    /// Follows one opened session: its result, the VPN opened for it (if any), when it started
    /// and the ticket number given at open time (logged again at close).
    /// </summary>
    public class ConnectionWatcher
    {
        public ConnectionWatcher(ConnectionResult connectionResult, VpnResult vpnResult = null, string logTicketNumber = null)
        {
            ConnectionResult = connectionResult;
            VpnResult = vpnResult;
            LogTicketNumber = logTicketNumber;
        }

        public ConnectionResult ConnectionResult { get; }

        public VpnResult VpnResult { get; }

        public DateTime StartDate { get; } = DateTime.Now;

        public string LogTicketNumber { get; }
    }
}
