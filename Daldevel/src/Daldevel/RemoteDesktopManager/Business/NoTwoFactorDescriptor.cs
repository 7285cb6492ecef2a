/*
 * Describes the no-second-factor kind: both validation checks return true without looking at the
 * mode or at the TwoFactorInfo passed in.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// No second factor: everything passes.
    /// </summary>
    public class NoTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        public override TwoFactorAuthenticationType AuthenticationType => TwoFactorAuthenticationType.None;

        public override bool ValidateApplicationMode() => true;

        public override bool ValidateDataSourceMode(TwoFactorInfo info) => true;
    }
}
