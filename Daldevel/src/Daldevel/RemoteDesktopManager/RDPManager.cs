using System.Data;
using System.Globalization;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Maps RDP settings to the values of the .rdp file and of the RDP client settings, and back.
    /// The mappings are the inverse of the .rdp importer (ImportExportManager.ParseRDPLine), so a
    /// written file reads back to the same settings.
    /// </summary>
    public static partial class RDPManager
    {
        private const string KdcProxyUrlPrefix = "https://";

        private const string KdcProxyUrlSuffix = "/KdcProxy";

        /// <summary>
        /// Whether the RDP client takes the Remote Desktop 6.0 settings (the drive list key
        /// "drivestoredirect" rather than the on/off "redirectdrives"). The embedded client of this
        /// platform speaks RDP 6.0 and later.
        /// </summary>
        public static bool IsRemoteDesktop60 => true;

        /// <summary>
        /// The target under which RDP credentials are stored for a host ("TERMSRV/host").
        /// </summary>
        public static string BuildCredentialTarget(string host)
        {
            return "TERMSRV/" + (host ?? string.Empty).Trim();
        }

        public static int GetBooleanValue(bool value)
        {
            return value ? 1 : 0;
        }

        /// <summary>
        /// An explicit True or False gives 1 or 0; any other value (default, inherited) gives 0.
        /// </summary>
        public static int GetBooleanValue(DefaultBoolean value)
        {
            return value == DefaultBoolean.True ? 1 : 0;
        }

        /// <summary>
        /// The .rdp value of the settings whose enum values are the file values (gateway credentials
        /// source, gateway profile and usage methods, video playback mode).
        /// </summary>
        public static int GetIntValue(Enum value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The .rdp "connection type" value, as the importer reads it back.
        /// </summary>
        public static int GetIntValue(RDPNetworkConnectionType value)
        {
            switch (value)
            {
                case RDPNetworkConnectionType.Modem:
                    return 1;
                case RDPNetworkConnectionType.LowSpeedBroadband:
                    return 2;
                case RDPNetworkConnectionType.Lan:
                    return 3;
                case RDPNetworkConnectionType.Broadband:
                    return 4;
                case RDPNetworkConnectionType.Wan:
                    return 5;
                case RDPNetworkConnectionType.Satellite:
                    return 6;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The .rdp "audioqualitymode" value: 0 dynamic, 1 medium, 2 high. Inherit gives the dynamic
        /// value; callers resolve it from the options first.
        /// </summary>
        public static int GetAudioQualityModeValue(RDPAudioQualityMode value)
        {
            switch (value)
            {
                case RDPAudioQualityMode.Medium:
                    return 1;
                case RDPAudioQualityMode.High:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// The .rdp "authentication level" value.
        /// </summary>
        public static uint GetAuthentificationLevel(AuthentificationLevel level)
        {
            return GetAuthentificationLevelIntValue(level);
        }

        /// <summary>
        /// The level of an RDP client "authentication level" value; unknown values give the level
        /// that warns on failure.
        /// </summary>
        public static AuthentificationLevel GetAuthentificationLevel(uint value)
        {
            return Enum.IsDefined(typeof(AuthentificationLevel), (int)value) ? (AuthentificationLevel)value : AuthentificationLevel.WarnIfFailed;
        }

        public static uint GetAuthentificationLevelIntValue(AuthentificationLevel level)
        {
            return (uint)level;
        }

        /// <summary>
        /// The .rdp "session bpp" value (bits per pixel).
        /// </summary>
        public static int GetColorValue(ScreenColor color)
        {
            return (int)color;
        }

        public static int GetColorIntValue(ScreenColor color)
        {
            return GetColorValue(color);
        }

        /// <summary>
        /// The .rdp "keyboardhook" value: 0 local, 1 remote, 2 only while full screen.
        /// </summary>
        public static int GetKeyboardHookValue(KeyboardHook hook)
        {
            switch (hook)
            {
                case KeyboardHook.Local:
                    return 0;
                case KeyboardHook.Remote:
                    return 1;
                default:
                    return 2;
            }
        }

        public static int GetKeyboardHookIntValue(KeyboardHook hook)
        {
            return GetKeyboardHookValue(hook);
        }

        /// <summary>
        /// The .rdp "audiomode" value: 0 play on this computer, 1 leave at the remote computer,
        /// 2 no sound.
        /// </summary>
        public static int GetSoundHookValue(SoundHook hook)
        {
            return (int)hook;
        }

        public static int GetSoundHookIntValue(SoundHook hook)
        {
            return GetSoundHookValue(hook);
        }

        /// <summary>
        /// The sound hook of an "audiomode" value; unknown values play the sound on this computer.
        /// </summary>
        public static SoundHook GetSoundHook(int value)
        {
            return Enum.IsDefined(typeof(SoundHook), value) ? (SoundHook)value : SoundHook.LocalComputer;
        }

        /// <summary>
        /// The keyboard layouts the RDP client can ask for: the ID is the Windows layout ID (eight
        /// hex digits of the language identifier), the name the language's display name.
        /// </summary>
        public static Core.DataTable GetKeyboardLayoutDataTable()
        {
            var table = new Core.DataTable();
            table.Columns.Add("ID", typeof(string));
            table.Columns.Add("Name", typeof(string));

            foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                         .Where(c => c.KeyboardLayoutId > 0 && c.KeyboardLayoutId != 0x1000)
                         .GroupBy(c => c.KeyboardLayoutId)
                         .Select(g => g.First())
                         .OrderBy(c => c.DisplayName, StringComparer.CurrentCulture))
            {
                table.Rows.Add(culture.KeyboardLayoutId.ToString("X8", CultureInfo.InvariantCulture), culture.DisplayName);
            }

            return table;
        }

        /// <summary>
        /// The numeric ID of a layout ID written in hex ("00000409" gives 1033); 0 when it is not one.
        /// </summary>
        public static int GetKeyboardLayoutId(string layoutID)
        {
            return int.TryParse((layoutID ?? string.Empty).Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int id) ? id : 0;
        }

        /// <summary>
        /// The display name of a layout ID, or an empty string for an unknown one.
        /// </summary>
        public static string GetKeyboardLayoutName(string layoutID)
        {
            int id = GetKeyboardLayoutId(layoutID) & 0xFFFF;
            if (id == 0)
            {
                return string.Empty;
            }

            try
            {
                return CultureInfo.GetCultureInfo(id).DisplayName;
            }
            catch (CultureNotFoundException)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The name form of a KDC proxy ("use.kdcproxy.example.com" for
        /// "https://use.kdcproxy.example.com/KdcProxy"); a plain name is returned as it is.
        /// </summary>
        public static string KdcProxyUrlToName(string kdcProxy)
        {
            if (string.IsNullOrWhiteSpace(kdcProxy))
            {
                return string.Empty;
            }

            kdcProxy = kdcProxy.Trim();
            if (Uri.TryCreate(kdcProxy, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeHttp))
            {
                return uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port;
            }

            return kdcProxy;
        }

        /// <summary>
        /// The URL form of a KDC proxy ("https://name/KdcProxy"); a URL is returned as it is.
        /// </summary>
        public static string KdcProxyNameToUrl(string kdcProxy)
        {
            if (string.IsNullOrWhiteSpace(kdcProxy))
            {
                return string.Empty;
            }

            kdcProxy = kdcProxy.Trim();
            if (kdcProxy.Contains("://", StringComparison.Ordinal))
            {
                return kdcProxy;
            }

            return KdcProxyUrlPrefix + kdcProxy.TrimEnd('/') + KdcProxyUrlSuffix;
        }

        /// <summary>
        /// Whether a KDC proxy name can be written as "kdcproxyname": a host name or address,
        /// optionally with a port, and no scheme or path (the client refuses those).
        /// </summary>
        public static bool IsKdcProxyNameSafe(string kdcProxyName)
        {
            if (string.IsNullOrWhiteSpace(kdcProxyName) || kdcProxyName.IndexOfAny(new[] { '/', '\\', ' ', '?', '#', '@' }) >= 0)
            {
                return false;
            }

            string host = kdcProxyName;
            int colon = kdcProxyName.LastIndexOf(':');
            if (colon > 0 && kdcProxyName.IndexOf(':') == colon)
            {
                if (!int.TryParse(kdcProxyName.Substring(colon + 1), NumberStyles.None, CultureInfo.InvariantCulture, out int port) || port < 1 || port > 65535)
                {
                    return false;
                }

                host = kdcProxyName.Substring(0, colon);
            }

            return Uri.CheckHostName(host) != UriHostNameType.Unknown;
        }

        /// <summary>
        /// The .rdp "winposstr" value: "0,show,left,top,right,bottom" for the session window. A full
        /// screen session is shown maximised over the whole screen; otherwise the window has the
        /// session's size and is centred on the destination screen.
        /// </summary>
        public static string GetWinposstr(Connection connection, OpenConnectionMode openConnectionMode)
        {
            var screen = ScreenHelper.GetDestinationScreen(connection.DisplayMonitor);
            int screenWidth = screen.Bounds.Width;
            int screenHeight = screen.Bounds.Height;

            if (connection.ScreenSize == ScreenSize.FullScreen || openConnectionMode == OpenConnectionMode.Embedded)
            {
                return string.Format(CultureInfo.InvariantCulture, "0,3,0,0,{0},{1}", screenWidth, screenHeight);
            }

            int width;
            int height;
            switch (connection.ScreenSize)
            {
                case ScreenSize.Custom:
                    width = connection.RDP.CustomWidth;
                    height = connection.RDP.CustomHeight;
                    break;
                case ScreenSize.DestinationSize:
                    width = screenWidth;
                    height = screenHeight;
                    break;
                case ScreenSize.DestinationWorkArea:
                    width = screen.WorkingArea.Width;
                    height = screen.WorkingArea.Height - screen.CaptionHeight;
                    break;
                default:
                    width = connection.RdpScreenWidth;
                    height = connection.RdpScreenHeight;
                    break;
            }

            if (width <= 0 || height <= 0)
            {
                width = screen.WorkingArea.Width;
                height = screen.WorkingArea.Height - screen.CaptionHeight;
            }

            // The window adds its caption to the session height.
            height += screen.CaptionHeight;
            int left = Math.Max(0, (screenWidth - width) / 2);
            int top = Math.Max(0, (screenHeight - height) / 2);
            return string.Format(CultureInfo.InvariantCulture, "0,1,{0},{1},{2},{3}", left, top, left + width, top + height);
        }
    }
}
