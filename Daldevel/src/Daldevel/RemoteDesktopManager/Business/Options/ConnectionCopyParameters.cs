namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// What a copy of an entry takes along besides its settings; left out of the settings file
    /// while nothing is chosen.
    /// </summary>
    [Serializable]
    public class ConnectionCopyParameters
    {
        public bool IncludeAttachments { get; set; }

        public bool IncludeCredentials { get; set; }

        public bool IncludeDocumentation { get; set; }

        public bool IncludeSubConnections { get; set; }

        public bool IsEmpty => SettingsDefaults.IsDefault(this);
    }
}
