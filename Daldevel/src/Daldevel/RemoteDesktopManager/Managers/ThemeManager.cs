namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The colour theme chosen in the options (light or black), which reports and exports follow.
    /// </summary>
    public static class ThemeManager
    {
        public static WindowsUITheme Theme => OptionManager.Options?.Theme ?? WindowsUITheme.Light;
    }
}
