namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The sizes of the main window's panes, kept between runs; left out of the settings file
    /// while it holds the defaults.
    /// </summary>
    [Serializable]
    public class OptionUILayout
    {
        /// <summary>
        /// 0 lets the window choose.
        /// </summary>
        public int DetailPaneHeight { get; set; }

        /// <summary>
        /// 0 lets the window choose.
        /// </summary>
        public int NavigationPaneWidth { get; set; }

        public bool IsDefault()
        {
            return SettingsDefaults.IsDefault(this);
        }
    }
}
