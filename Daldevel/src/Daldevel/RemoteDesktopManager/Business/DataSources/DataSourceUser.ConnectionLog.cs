namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class DataSourceUser
    {
        /// <summary>The name written in an entry's created-by / updated-by fields.</summary>
        public string FormatConnectionLogUser(ConnectionLogUserType type)
        {
            return type == ConnectionLogUserType.DisplayName ? DisplayName : CurrentLoggedUserName;
        }
    }
}
