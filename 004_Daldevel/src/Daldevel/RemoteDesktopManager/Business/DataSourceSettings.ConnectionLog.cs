namespace Daldevel.RemoteDesktopManager.Business
{
    public partial class DataSourceSettings
    {
        /// <summary>Which name of the user is written in the entries' created-by / updated-by fields.</summary>
        public ConnectionLogUserType ConnectionLogUserType { get; set; }
    }
}
