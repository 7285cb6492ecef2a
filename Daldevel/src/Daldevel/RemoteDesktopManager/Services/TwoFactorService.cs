/*
 * Forwards two-factor lookups and validation to the static TwoFactorManager, keeping no state, and
 * adds a fixed ServiceName.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TwoFactorService : ITwoFactorService
    {
        /// <summary>
        /// Read from TwoFactorManager on each access.
        /// </summary>
        public BaseTwoFactorDescriptor[] Descriptors => TwoFactorManager.Descriptors;

        public string ServiceName => "TwoFactorService";

        public void EditDataSourceMFA(BaseConnectionDataSource dataSource)
        {
            TwoFactorManager.EditDataSourceMFA();
        }

        /// <summary>
        /// Looks up a descriptor by enum value; FindByName does the same by string.
        /// </summary>
        public BaseTwoFactorDescriptor Find(TwoFactorAuthenticationType authenticationType)
        {
            return TwoFactorManager.Find(authenticationType);
        }

        public BaseTwoFactorDescriptor FindByName(string name)
        {
            return TwoFactorManager.FindByName(name);
        }

        /// <summary>
        /// Returns TwoFactorManager's boolean result for the given info checked against the data
        /// source.
        /// </summary>
        public bool ValidateDataSourceMode(TwoFactorInfo info, BaseConnectionDataSource dataSource)
        {
            return TwoFactorManager.ValidateDataSourceMode(info, dataSource);
        }

        /// <summary>
        /// The server-mode check takes only the info, with no data source.
        /// </summary>
        public bool ValidateServerMode(TwoFactorInfo info)
        {
            return TwoFactorManager.ValidateServerMode(info);
        }
    }
}
