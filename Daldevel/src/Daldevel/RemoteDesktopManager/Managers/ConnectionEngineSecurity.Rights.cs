/*
 * Combines the signed-in user's role with the engine's state. Editing also needs a writable data
 * source, and copying or revealing a password needs reveal not disabled in the context.
 */
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public partial class ConnectionEngineSecurity
    {
        public bool EnableEdit(Connection connection)
        {
            return !engine.DataSource.IsReadOnly && engine.Role.HasAccess(connection, SecurityRoleRight.Edit);
        }

        public Task<bool> CanEdit(Connection connection)
        {
            // Wraps the same synchronous check in an already completed task, so no work is
            // awaited.
            return Task.FromResult(EnableEdit(connection));
        }

        public bool CanCopyPassword(Connection connection)
        {
            return !engine.Context.RevealPasswordDisabled && engine.Role.HasAccess(connection, SecurityRoleRight.PasswordCopy);
        }

        public bool CanViewAttachments(Connection connection)
        {
            return engine.Role.HasAccess(connection, SecurityRoleRight.ViewAttachment);
        }

        /// <summary>Whether the password may be shown; <paramref name="checkOnly"/> asks without logging the view.</summary>
        public bool AllowRevealPassword(Connection connection, bool checkOnly)
        {
            // Uses the role's sensitive-information check rather than an access right such as
            // PasswordCopy.
            return !engine.Context.RevealPasswordDisabled && engine.Role.CanViewSensitiveInformation(connection);
        }
    }
}
