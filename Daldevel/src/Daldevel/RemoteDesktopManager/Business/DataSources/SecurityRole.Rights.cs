/*
 * Adds the password-viewing check: an entry's ViewPassword right, unless revealing passwords is
 * disabled.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class SecurityRole
    {
        public bool CanViewSensitiveInformation(Connection connection)
        {
            return !context.RevealPasswordDisabled && HasAccess(connection, SecurityRoleRight.ViewPassword);
        }
    }
}
