using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// YubiKey one-time passwords. Only the Yubico validation service can verify them, and the host
    /// reaches no outside service, so a configured YubiKey cannot be validated here: the check fails
    /// and says why.
    /// </summary>
    public class YubikeyTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        public override TwoFactorAuthenticationType AuthenticationType => TwoFactorAuthenticationType.Yubikey;

        public override bool ValidateApplicationMode()
        {
            if (!LockManager.CanLockWithYubikey)
                return true;

            UIService.ShowErrorMessage(Name, Unavailable, false);
            return false;
        }

        public override bool ValidateDataSourceMode(TwoFactorInfo info)
        {
            UIService.ShowErrorMessage(Name, Unavailable, false);
            return false;
        }

        private string Unavailable => string.Format(MsgResources.XAreNotSupportedOnAndroidAtThisTimeY, Name, MsgResources.Invalid2FA);
    }
}
