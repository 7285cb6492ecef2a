namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The rights of the signed-in user on the entries of a data source, from the entries'
    /// permissions and the user's roles. Administrators, and every user of a source without
    /// security, may do everything.
    /// </summary>
    public partial class SecurityRole
    {
        private readonly DataSourceContext context;

        public SecurityRole(DataSourceContext context)
        {
            this.context = context;
        }

        private bool IsUnrestricted => context.IsAdministrator;

        public bool CanExport => IsUnrestricted || context.CustomSecurity?.CanExport == true;

        public bool CanExecute(Connection connection) => HasAccess(connection, SecurityRoleRight.CanExecute);

        /// <summary>
        /// Whether the user holds <paramref name="right"/> on the entry. A right with no
        /// permission set, or set to Default, Inherit or Ignore, is granted; a right limited to
        /// roles is granted to members of one of them.
        /// </summary>
        public bool HasAccess(Connection connection, SecurityRoleRight right)
        {
            if (IsUnrestricted || connection == null)
            {
                return IsUnrestricted;
            }

            var permission = connection.Security?.Permissions?.FirstOrDefault(p => p.Right.Equals(right));
            if (permission == null)
            {
                return true;
            }

            switch (permission.Override)
            {
                case SecurityRoleOverride.Custom:
                case SecurityRoleOverride.Honor:
                case SecurityRoleOverride.Strict:
                    return UserHasRole(permission.Roles, context.UserInfoID, context.User.CurrentLoggedUserName, false);
                case SecurityRoleOverride.None:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Whether the user is named in <paramref name="roles"/>, by one of their role names, their
        /// user ID or their user name. With <paramref name="administratorAlways"/> an administrator
        /// always qualifies.
        /// </summary>
        public bool UserHasRole(string[] roles, string userInfoID, string userName, bool administratorAlways)
        {
            if (administratorAlways && context.IsAdministrator)
            {
                return true;
            }

            if (roles == null || roles.Length == 0)
            {
                return false;
            }

            string[] userRoles = context.User.UserEntity?.Roles ?? Array.Empty<string>();
            foreach (string role in roles)
            {
                if (string.IsNullOrEmpty(role))
                {
                    continue;
                }

                if (string.Equals(role, userInfoID, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(role, userName, StringComparison.OrdinalIgnoreCase)
                    || userRoles.Contains(role, StringComparer.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
