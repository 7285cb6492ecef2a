namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The values users keep on this device for entries (local overrides), as the serialized
    /// text the options store. They moved from the extension options to the sensitive options.
    /// </summary>
    public static class ConnectionOverrideManager
    {
        public static string ConnectionLocalOverridesSaverString { get; set; } = string.Empty;

        /// <summary>
        /// Moves overrides still held by the extension options into the sensitive options (which
        /// keep theirs if they have some) and clears the old copy.
        /// </summary>
        public static void MigrateLocalOverrideToSensitive()
        {
            var extension = OptionManager.OptionExtension;
            var sensitive = OptionManager.OptionSensitive;
            if (extension == null || sensitive == null || string.IsNullOrEmpty(extension.ConnectionLocalOverrides))
                return;

            if (string.IsNullOrEmpty(sensitive.ConnectionLocalOverrides))
                sensitive.ConnectionLocalOverrides = extension.ConnectionLocalOverrides;

            extension.ConnectionLocalOverrides = string.Empty;
            ConnectionLocalOverridesSaverString = sensitive.ConnectionLocalOverrides;
        }
    }
}
