namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using Daldevel.RemoteDesktopManager.Business;

    /// <summary>
    /// Who the user is (on the device and on the current data source) and what they may do there.
    /// </summary>
    public static class SecurityManager
    {
        /// <summary>
        /// Whether password variables may be filled into what is sent to a session tool: not when
        /// the current data source forbids revealing passwords.
        /// </summary>
        public static bool AllowSendKeyPassword => !(EngineCurrencyManager.DataSourceEngine?.Context.RevealPasswordDisabled ?? false);

        /// <summary>
        /// The user name on the current data source, else the device account's.
        /// </summary>
        public static string CurrentLoggedUserName => EngineCurrencyManager.DataSourceEngine?.Context.User.CurrentLoggedUserName ?? CurrentWindowsUserName;

        /// <summary>
        /// The name of the operating-system account running the application.
        /// </summary>
        public static string CurrentWindowsUserName => Environment.UserName;

        /// <summary>
        /// The ID of the signed-in user on the current data source; empty without one.
        /// </summary>
        public static Guid UserInfoID => EngineCurrencyManager.DataSourceEngine?.Context.User.UserID ?? Guid.Empty;

        /// <summary>
        /// Whether the user may add entries in the folder (the root when empty): the Add right on
        /// the folder entry of the current data source.
        /// </summary>
        public static AccessCheckResult CanAddInGroup(string groupName)
        {
            var engine = EngineCurrencyManager.DataSourceEngine;
            Connection group = string.IsNullOrEmpty(groupName) ? null : engine?.FindConnectionGroup(groupName, true);
            bool allowed = engine != null && engine.Role.HasAccess(group, SecurityRoleRight.Add);

            return new AccessCheckResult { Result = allowed, Right = SecurityRoleRight.Add, GroupName = groupName };
        }
    }

    /// <summary>
    /// The answer to a rights check, with what was asked, so the refusal can be explained.
    /// </summary>
    public class AccessCheckResult
    {
        public string GroupName { get; set; }

        public bool Result { get; set; }

        public SecurityRoleRight Right { get; set; }
    }
}
