namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>Moving a personal hub of the older kind to the current personal hub.</summary>
    public static class DaldevelHubPersonalLegacyManager
    {
        /// <summary>Set where the migration to the new personal hub is offered: the data source list then holds the hub kind that migrates.</summary>
        public static bool SupportMigrationToNewHubPersonal { get; set; }
    }
}
