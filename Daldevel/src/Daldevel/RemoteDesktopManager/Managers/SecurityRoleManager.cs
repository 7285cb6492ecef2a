namespace Daldevel.RemoteDesktopManager.Managers
{
    using Daldevel.RemoteDesktopManager.Business;

    /// <summary>
    /// The signed-in user's rights, from the role of the data source that holds the entry.
    /// </summary>
    public static class SecurityRoleManager
    {
        /// <summary>
        /// Whether the user may open or run the entry; false for no entry.
        /// </summary>
        public static bool CanExecute(Connection connection)
        {
            return connection != null && EngineCurrencyManager.EngineOrDefault(connection).Role.CanExecute(connection);
        }

        /// <summary>
        /// Data-source rights (such as viewing its settings) belong to its administrators.
        /// </summary>
        public static bool HasAccess(SecurityRoleDataSourceRight right)
        {
            return EngineCurrencyManager.DataSourceEngine?.Context.IsAdministrator ?? false;
        }
    }
}
