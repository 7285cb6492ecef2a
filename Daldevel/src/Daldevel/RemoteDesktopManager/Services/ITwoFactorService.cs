/*
 * Declares multi-factor authentication descriptors and checks: listing descriptors, finding one by
 * authentication type or by name, editing a data source's MFA settings, and validating
 * TwoFactorInfo in data-source or server mode.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="TwoFactorService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ITwoFactorService : IService
    {
        BaseTwoFactorDescriptor[] Descriptors { get; }
        void EditDataSourceMFA(BaseConnectionDataSource dataSource);
        /// <summary>
        /// A descriptor can be looked up either by TwoFactorAuthenticationType here or by name in
        /// FindByName.
        /// </summary>
        BaseTwoFactorDescriptor Find(TwoFactorAuthenticationType authenticationType);
        BaseTwoFactorDescriptor FindByName(string name);
        /// <summary>
        /// The data-source check also needs a BaseConnectionDataSource, while ValidateServerMode
        /// takes only the TwoFactorInfo.
        /// </summary>
        bool ValidateDataSourceMode(TwoFactorInfo info, BaseConnectionDataSource dataSource);
        bool ValidateServerMode(TwoFactorInfo info);
    }
}
