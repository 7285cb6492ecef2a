namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The user and role management of a data source. This base serves kinds without users
    /// (files, local databases): nothing is supported, and saving user settings is refused.
    /// </summary>
    public class DataSourceSecurity
    {
        public static readonly DataSourceSecurity Unsupported = new DataSourceSecurity();

        public virtual bool IsSupported => false;

        public virtual bool IsLicensesSupported => false;

        /// <summary>Whether users and roles can be managed in the server's web page in this mode.</summary>
        public virtual bool IsWebUISupported(SecurityManagementOpenMode mode) => false;

        public virtual void SaveUserSettings()
        {
            throw new NotSupportedException("This data source has no users.");
        }
    }
}
