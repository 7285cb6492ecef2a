using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Where an outside program an entry kind needs is installed: the setting that holds its
    /// folder, the files that prove the folder right and the folders tried by default.
    /// </summary>
    public class InstallationPathInfo
    {
        /// <summary>
        /// The name shown to the user, also the key of custom paths and executable overrides.
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// The option property holding the folder; null keeps it in the custom installation path
        /// list under <see cref="Name"/>.
        /// </summary>
        public string OptionPropertyName { get; set; }

        /// <summary>
        /// Files of which one must exist in the folder.
        /// </summary>
        public string[] CheckFileNames { get; set; }

        public string[] DefaultPaths { get; set; }

        /// <summary>
        /// Also look the check files up on the PATH.
        /// </summary>
        public bool EnableWhere { get; set; }

        /// <summary>
        /// The configured folders (one empty item when none is set), defaults not applied.
        /// </summary>
        public string[] PathValue => InstallationPathManager.GetPaths(this, false, false);
    }
}
