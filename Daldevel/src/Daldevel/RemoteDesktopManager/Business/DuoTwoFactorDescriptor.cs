using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Duo push approval. It is decided by the Duo service at the account's API host, which the
    /// host cannot reach, so a configured Duo account never validates here; the application lock
    /// reports the failure.
    /// </summary>
    public class DuoTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        public override TwoFactorAuthenticationType AuthenticationType => TwoFactorAuthenticationType.DuoSecurity;

        public override bool ValidateApplicationMode() => !LockManager.CanLockWithDuo;

        public override bool ValidateDataSourceMode(TwoFactorInfo info) => false;
    }
}
