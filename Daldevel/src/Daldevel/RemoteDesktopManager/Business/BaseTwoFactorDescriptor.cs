using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A second factor for the application lock (application mode) or a data source (data source
    /// mode).
    /// </summary>
    public abstract class BaseTwoFactorDescriptor
    {
        public abstract TwoFactorAuthenticationType AuthenticationType { get; }

        public string Name => LocalizationManager.GetEnumText(AuthenticationType);

        /// <summary>
        /// Checks the factor set on the application lock; true when none is set.
        /// </summary>
        public abstract bool ValidateApplicationMode();

        /// <summary>
        /// Checks the factor configured in info for a data source.
        /// </summary>
        public abstract bool ValidateDataSourceMode(TwoFactorInfo info);

        /// <summary>
        /// Asks for a code until validate accepts it; false when the user cancels.
        /// </summary>
        protected bool AskCode(System.Func<string, bool> validate)
        {
            return UIService.ShowTextFieldSheetAlert(Name, string.Empty, validate) != null;
        }
    }
}
