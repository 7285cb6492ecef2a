namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// A keyboard shortcut the user assigned to a command, e.g. "Ctrl+Shift+F" for "Search".
    /// </summary>
    [Serializable]
    public class ShortcutDefinition
    {
        public string Command { get; set; }

        public string Shortcut { get; set; }
    }
}
