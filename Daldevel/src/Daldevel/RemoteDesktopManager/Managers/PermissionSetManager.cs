using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Permission sets granted through access requests.
    /// </summary>
    public static class PermissionSetManager
    {
        /// <summary>
        /// The name of the permission set an access request granted; the data source settings
        /// list no permission sets of their own, so it is the name the request carries. Null when
        /// the request names none.
        /// </summary>
        public static string Get(Guid? permissionSetID, DataSourceSettings dataSourceSettings, string permissionSetName)
        {
            return string.IsNullOrWhiteSpace(permissionSetName) ? null : permissionSetName;
        }
    }
}
