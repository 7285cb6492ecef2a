/*
 * Holds the VPN kind an opener serves and builds the base result that Open fills in with Opened,
 * Ready or ErrorMessage. Application and ApplicationSubType are read from the descriptor on each
 * call.
 */
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;

namespace Daldevel.RemoteDesktopManager.Business.VPNOpeners
{
    /// <summary>
    /// Opens and closes the VPN of one VPN kind.
    /// </summary>
    public abstract class VPNOpener
    {
        protected VPNOpener(VPNTypeDescriptor descriptor)
        {
            Descriptor = descriptor;
        }

        public VPNTypeDescriptor Descriptor { get; }

        public VPNApplication Application => Descriptor.Application;

        public string ApplicationSubType => Descriptor.ApplicationSubType;

        public abstract VpnResult Open(Connection connection, OpenConnectionParameter parameter);

        /// <summary>
        /// Closes the VPN named vpnName; true when it was closed.
        /// </summary>
        public abstract bool Close(string vpnName, Connection connection);

        public abstract bool IsOpened(Connection connection);

        public abstract OpenedConnection[] GetOpenedConnections();

        protected VpnResult CreateResult(Connection connection)
        {
            // Name is the entry's VPNName, which IntentVPNOpener uses as the key of its opened
            // list; the entry is both VPNConnection and Owner.
            return new VpnResult
            {
                Application = Application,
                ApplicationSubType = ApplicationSubType,
                Name = connection.VPN.VPNName,
                VPNConnection = connection,
                Owner = connection,
            };
        }
    }
}
