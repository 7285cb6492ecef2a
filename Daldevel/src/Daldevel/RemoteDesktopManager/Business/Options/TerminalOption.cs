namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// Terminal emulator settings grouped under one element of the settings file; left out of the
    /// file while they hold the defaults.
    /// </summary>
    [Serializable]
    public class TerminalOption
    {
        public bool CopyOnSelect { get; set; }

        /// <summary>
        /// Empty uses the platform's monospace font.
        /// </summary>
        public string FontName { get; set; } = string.Empty;

        /// <summary>
        /// How many lines leave the screen before the oldest is dropped.
        /// </summary>
        public int ScrollbackLines { get; set; } = 1000;

        public bool IsEmpty => SettingsDefaults.IsDefault(this);
    }
}
