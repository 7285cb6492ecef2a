/*
 * Holds an entry's remote desktop display, redirection, performance and shell settings as plain
 * auto-properties with no logic. A new entry starts with clipboard redirection, automatic
 * reconnection and the connection bar on, and every other flag off.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The remote desktop settings kept on the entry itself (the .rdp file keys).</summary>
    public partial class Connection
    {
        public ScreenSize ScreenSize { get; set; }

        public ScreenColor ScreenColor { get; set; }

        /// <summary>
        /// Width and height stay zero until set.
        /// </summary>
        public int RdpScreenWidth { get; set; }

        public int RdpScreenHeight { get; set; }

        public bool Console { get; set; }

        public KeyboardHook KeyboardHook { get; set; }

        public SoundHook SoundHook { get; set; }

        public AuthentificationLevel AuthentificationLevel { get; set; }

        /// <summary>
        /// True by default, unlike the other redirection flags below.
        /// </summary>
        public bool UsesClipboard { get; set; } = true;

        public bool UsesDevices { get; set; }

        public bool UsesHardDrives { get; set; }

        public bool UsesPrinters { get; set; }

        public bool UsesSerialPorts { get; set; }

        public bool UsesSmartDevices { get; set; }

        public bool DesktopComposition { get; set; }

        public bool FontSmoothing { get; set; }

        public bool DisableBitmapCache { get; set; }

        public bool DisableCursorSetting { get; set; }

        public bool DisableFullWindowDrag { get; set; }

        public bool DisableMenuAnims { get; set; }

        public bool DisableThemes { get; set; }

        public bool DisableWallpaper { get; set; }

        public bool AutoReconnection { get; set; } = true;

        public bool DisplayConnectionBar { get; set; } = true;

        /// <summary>
        /// These strings start empty rather than null, so readers need no null check.
        /// </summary>
        public string AlternateShell { get; set; } = string.Empty;

        public string ShellWorkingDirectory { get; set; } = string.Empty;

        public string RemoteAppName { get; set; } = string.Empty;

        /// <summary>The .rdp file of an entry imported as a link to it.</summary>
        public string RDPFileName { get; set; } = string.Empty;
    }
}
