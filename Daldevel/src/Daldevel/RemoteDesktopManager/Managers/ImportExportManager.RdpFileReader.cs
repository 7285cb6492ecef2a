/*
 * Reads a Remote Desktop connection file from a stream line by line and copies each recognised
 * key:type:value entry onto a Connection and its RDP settings object. ImportFromRDPFile runs one
 * if/else chain per line, so the first branch that matches wins and unmatched lines are ignored. A
 * key repeated later in the file overwrites the earlier value. Desktop width and height are only
 * collected during the loop and turned into a ScreenSize preset after the whole stream is read,
 * unless a full-screen mode line switched that off. Any exception ends the import, shows an error
 * message and returns false, and whatever was already written to the connection stays there.
 */
using System;
using Daldevel.NetworkManagement;
using System.IO;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteManagement;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ImportExportManager
	{
        /// <summary>
        /// Returns true when the stream was read to its end and false after any exception. The
        /// reader is read here but not closed, so the caller keeps ownership of it. A null
        /// connection throws on the first assignment and ends in the catch.
        /// </summary>
        public static bool ImportFromRDPFile(Connection connection, StreamReader reader)
        {
            // One try covers the whole read, so a failure on any line stops the import instead of
            // skipping only that entry. The inner try around the mstshash cookie parsing is the
            // only place where an error is absorbed and reading goes on.
            try
            {
                
                // Stays true until a "screen mode id:i:2" line is seen. While it is true, width
                // and height lines are collected and the size mapping after the loop runs. Once it
                // is false, later width and height lines are skipped and the mapping is not
                // applied, so full screen wins whether the mode line comes before or after the
                // size lines.
                bool bMainSize = true;
                // Both start at 0, so a file with no size lines ends in ScreenSize.Automatic. So
                // does a value that TryParse rejects, because it writes 0.
                int height = 0;
                int width = 0;
                string line;
                // ReadLine strips the line terminator, so each comparison sees only the entry
                // text. Leading or trailing spaces are not trimmed, and they make the exact Equals
                // checks below fail.
                while ((line = reader.ReadLine()) != null)
                {                    
                    // Exact, case-sensitive match. Any other screen mode id value matches no
                    // branch and leaves ScreenSize to the size mapping after the loop.
                    if (line.Equals("screen mode id:i:2"))
                    {
                        // Sets full screen at once; clearing the flag is what stops the size
                        // mapping after the loop from overwriting it.
                        connection.ScreenSize = ScreenSize.FullScreen;
                        bMainSize = false;
                    }
                    else if (line.StartsWith("desktopwidth:i:") && bMainSize)
                        int.TryParse(line.Substring(15), out width);
                    else if (line.StartsWith("desktopheight:i:") && bMainSize)
                        int.TryParse(line.Substring(16), out height);
                    else if (line.StartsWith("server port:i:"))
                    {
                        // 14 is the length of "server port:i:". Only a value that parses as an int
                        // changes HostPort, so "server port:i:abc" leaves the previous port in
                        // place.
                        int iPort;
                        if (int.TryParse(line.Substring(14), out iPort))
                        {
                            connection.HostPort = iPort;
                        }
                    }
                    else if (line.StartsWith("full address:s:"))
                    {
                        // The text after the 15-character "full address:s:" prefix is stored as
                        // is. A port written inside the address, such as "host:3390", stays part
                        // of Url and does not touch HostPort.
                        connection.Url = line.Substring(15);
                    }
                    else if (line.Equals("redirectdrives:i:1"))
                    {
                        // Both "redirectdrives:i:1" and "drivestoredirect:s:*" turn drive sharing
                        // on, while "redirectdrives:i:0" turns it off. Each line overwrites the
                        // property, so whichever appears last in the file decides. A
                        // drivestoredirect value other than "*" matches no branch and is ignored.
                        connection.UsesHardDrives = true;
                    }
                    else if (line.Equals("drivestoredirect:s:*"))
                    {
                        connection.UsesHardDrives = true;
                    }
                    else if (line.Equals("devicestoredirect:s:*"))
                    {
                        // Only the "*" value is recognised; a list of specific devices leaves
                        // UsesDevices unchanged.
                        connection.UsesDevices = true;
                    }
                    else if (line.Equals("redirectdrives:i:0"))
                    {
                        connection.UsesHardDrives = false;
                    }
                    else if (line.Equals("redirectprinters:i:1"))
                    {
                        connection.UsesPrinters = true;
                    }
                    else if (line.Equals("redirectprinters:i:0"))
                    {
                        connection.UsesPrinters = false;
                    }
                    else if (line.StartsWith("usbdevicestoredirect:s:"))
                    {
                        // Substring(23) drops the "usbdevicestoredirect:s:" prefix and passes the
                        // remaining value to WmiManager.ContainsCameraID. Camera redirection is
                        // only ever switched on here, never off, so a false result keeps whatever
                        // value the connection already had.
                        if (WmiManager.ContainsCameraID(line.Substring(23)))
                            connection.RDP.RedirectCameras = true;
                    }
                    else if (line.StartsWith("camerastoredirect:s:"))
                    {
                        // Any camerastoredirect value, even an empty one, turns camera redirection
                        // on; the value itself is not inspected.
                        connection.RDP.RedirectCameras = true;
                    }
                    else if (line.StartsWith("username:s:"))
                    {
                        // 11 is the length of "username:s:". An empty value stores an empty
                        // string.
                        connection.RDP.UserName = line.Substring(11);
                    }
                    else if (line.StartsWith("domain:s:"))
                    {
                        // 9 is the length of "domain:s:".
                        connection.RDP.Domain = line.Substring(9);
                    }
                    else if (line.Equals("connect to console:i:1"))
                    {
                        // "connect to console" and "administrative session" both write Console, so
                        // when a file holds both keys the later line decides.
                        connection.Console = true;
                    }
                    else if (line.Equals("connect to console:i:0"))
                    {
                        connection.Console = false;
                    }
                    else if (line.Equals("administrative session:i:1"))
                    {
                        connection.Console = true;
                    }
                    else if (line.Equals("administrative session:i:0"))
                    {
                        connection.Console = false;
                    }
                    else if (line.Equals("compression:i:0"))
                    {
                        connection.RDP.Compression = false;
                    }
                    else if (line.Equals("compression:i:1"))
                    {
                        connection.RDP.Compression = true;
                    }
                    else if (line.Equals("disable wallpaper:i:1"))
                    {
                        connection.DisableWallpaper = true;
                    }
                    else if (line.Equals("disable wallpaper:i:0"))
                    {
                        connection.DisableWallpaper = false;
                    }
                    else if (line.Equals("disable full window drag:i:1"))
                    {
                        connection.DisableFullWindowDrag = true;
                    }
                    else if (line.Equals("disable full window drag:i:0"))
                    {
                        connection.DisableFullWindowDrag = false;
                    }
                    else if (line.Equals("disable menu anims:i:1"))
                    {
                        connection.DisableMenuAnims = true;
                    }
                    else if (line.Equals("disable menu anims:i:0"))
                    {
                        connection.DisableMenuAnims = false;
                    }
                    else if (line.Equals("disable themes:i:1"))
                    {
                        connection.DisableThemes = true;
                    }
                    else if (line.Equals("disable themes:i:0"))
                    {
                        connection.DisableThemes = false;
                    }
                    else if (line.Equals("bitmapcachepersistenable:i:1"))
                    {
                        // The file key enables persistence while the property disables the cache,
                        // so the value is inverted: 1 stores false and 0 stores true.
                        connection.DisableBitmapCache = false;
                    }
                    else if (line.Equals("bitmapcachepersistenable:i:0"))
                    {
                        connection.DisableBitmapCache = true;
                    }
                    else if (line.Equals("prompt for credentials:i:1"))
                    {
                        // Matched with Equals, so the longer "prompt for credentials on
                        // client:i:1" key cannot reach this branch.
                        connection.PromptCredentials = true;
                    }
                    else if (line.Equals("prompt for credentials:i:0"))
                    {
                        connection.PromptCredentials = false;
                    }
                    else if (line.Equals("networkautodetect:i:1"))
                    {
                        connection.RDP.NetworkAutoDetect = true;
                    }
                    else if (line.Equals("networkautodetect:i:0"))
                    {
                        connection.RDP.NetworkAutoDetect = false;
                    }
                    else if (line.Equals("enablecredsspsupport:i:1"))
                    {
                        // The file key enablecredsspsupport is stored as
                        // NetworkLevelAuthentication, with 1 meaning on and 0 meaning off.
                        connection.RDP.NetworkLevelAuthentication = true;
                    }
                    else if (line.Equals("enablecredsspsupport:i:0"))
                    {
                        connection.RDP.NetworkLevelAuthentication = false;
                    }
                    else if (line.StartsWith("allow desktop composition:i:1"))
                    {
                        // From here on most matches use StartsWith, so extra text after the value,
                        // such as trailing spaces, still matches. The Equals branches above
                        // require the whole line to be exact.
                        connection.DesktopComposition = true;
                    }
                    else if (line.StartsWith("allow desktop composition:i:0"))
                    {
                        connection.DesktopComposition = false;
                    }
                    else if (line.StartsWith("prompt for credentials on client:i:1"))
                    {
                        // Only the value 1 is handled. "prompt for credentials on client:i:0"
                        // matches no branch and leaves the property as it was.
                        connection.RDP.PromptForCredsOnClient = true;
                    }
                    else if (line.StartsWith("disable cursor setting:i:1"))
                    {
                        connection.DisableCursorSetting = true;
                    }
                    else if (line.StartsWith("disable cursor setting:i:0"))
                    {
                        connection.DisableCursorSetting = false;
                    }
                    else if (line.StartsWith("allow font smoothing:i:0"))
                    {
                        connection.FontSmoothing = false;
                    }
                    else if (line.StartsWith("allow font smoothing:i:1"))
                    {
                        connection.FontSmoothing = true;
                    }
                    else if (line.StartsWith("autoreconnection enabled:i:0"))
                    {
                        connection.AutoReconnection = false;
                    }
                    else if (line.StartsWith("autoreconnection enabled:i:1"))
                    {
                        connection.AutoReconnection = true;
                    }
                    else if (line.StartsWith("redirectclipboard:i:0"))
                    {
                        connection.UsesClipboard = false;
                    }
                    else if(line.StartsWith("redirectclipboard:i:1"))
                    {
                        connection.UsesClipboard = true;
                    }
                    else if(line.StartsWith("redirectsmartcards:i:0"))
                    {
                        connection.UsesSmartDevices = false;
                    }
                    else if(line.StartsWith("redirectsmartcards:i:1"))
                    {
                        connection.UsesSmartDevices = true;
                    }
                    else if(line.StartsWith("redirectcomports:i:0"))
                    {
                        connection.UsesSerialPorts = false;
                    }
                    else if(line.StartsWith("redirectcomports:i:1"))
                    {
                        connection.UsesSerialPorts = true;
                    }
                    else if(line.StartsWith("session bpp:i:8"))
                    {
                        // The colour depth mapping as written is 8 to High, 15 to ThousandsColors,
                        // 16 to Highest, 24 to TrueColors and 32 to TrueColors32. Any other bpp
                        // value is ignored.
                        connection.ScreenColor = ScreenColor.High;
                    }
                    else if(line.StartsWith("session bpp:i:15"))
                    {
                        connection.ScreenColor = ScreenColor.ThousandsColors;
                    }
                    else if(line.StartsWith("session bpp:i:16"))
                    {
                        connection.ScreenColor = ScreenColor.Highest;
                    }
                    else if(line.StartsWith("session bpp:i:24"))
                    {
                        connection.ScreenColor = ScreenColor.TrueColors;
                    }
                    else if(line.StartsWith("session bpp:i:32"))
                    {
                        connection.ScreenColor = ScreenColor.TrueColors32;
                    }
                    else if(line.StartsWith("audiomode:i:0"))
                    {
                        // audiomode values 0, 1 and 2 map to Deactivated, LeaveAtRemoteComputer
                        // and ActiveRedirection respectively; other values are ignored.
                        connection.SoundHook = SoundHook.Deactivated;
                    }
                    else if(line.StartsWith("audiomode:i:1"))
                    {
                        connection.SoundHook = SoundHook.LeaveAtRemoteComputer;
                    }
                    else if(line.StartsWith("audiomode:i:2"))
                    {
                        connection.SoundHook = SoundHook.ActiveRedirection;
                    }
                    else if(line.StartsWith("audioqualitymode:i:0"))
                    {
                        // audioqualitymode values 0, 1 and 2 map to Dynamic, Medium and High.
                        connection.RDP.AudioQualityMode = RDPAudioQualityMode.Dynamic;
                    }
                    else if (line.StartsWith("audioqualitymode:i:1"))
                    {
                        connection.RDP.AudioQualityMode = RDPAudioQualityMode.Medium;
                    }
                    else if (line.StartsWith("audioqualitymode:i:2"))
                    {
                        connection.RDP.AudioQualityMode = RDPAudioQualityMode.High;
                    }
                    else if(line.StartsWith("keyboardhook:i:2"))
                    {
                        // The keyboardhook values are not handled in numeric order: 2 maps to
                        // Disabled, 0 to UsedOnlyFullscreen and 1 to UsedOnlyInFullscreen.
                        connection.KeyboardHook = KeyboardHook.Disabled;
                    }
                    else if(line.StartsWith("keyboardhook:i:0"))
                    {
                        connection.KeyboardHook = KeyboardHook.UsedOnlyFullscreen;
                    }
                    else if(line.StartsWith("keyboardhook:i:1"))
                    {
                        connection.KeyboardHook = KeyboardHook.UsedOnlyInFullscreen;
                    }
                    else if (line.StartsWith("authentication level:i:0"))
                    {
                        // authentication level values 0, 1 and 2 map to None, Failed and Desktop;
                        // other values leave the level unchanged.
                        connection.AuthentificationLevel = AuthentificationLevel.None;
                    }
                    else if (line.StartsWith("authentication level:i:1"))
                    {
                        connection.AuthentificationLevel = AuthentificationLevel.Failed;
                    }
                    else if (line.StartsWith("authentication level:i:2"))
                    {
                        connection.AuthentificationLevel = AuthentificationLevel.Desktop;
                    }
                    else if (line.StartsWith("BBarPinned:i:0"))
                    {
                        connection.RDP.BarPinned = false;
                    }
                    else if (line.StartsWith("BBarPinned:i:1"))
                    {
                        connection.RDP.BarPinned = true;
                    }
                    else if (line.StartsWith("smart sizing:i:1"))
                    {
                        // Only the value 1 of "smart sizing" and of "dynamic resolution" is
                        // handled. When both are set, the later line in the file decides
                        // ScreenSizingMode, and a 0 value leaves it unchanged.
                        connection.RDP.ScreenSizingMode = RDPScreenSizingMode.Resize;
                    }
                    else if (line.StartsWith("dynamic resolution:i:1"))
                    {
                        connection.RDP.ScreenSizingMode = RDPScreenSizingMode.AutoResize;
                    }
                    else if (line.StartsWith("gatewaycredentialssource:i:0"))
                    {
                        // Only 0, 1, 4 and 5 are mapped; other gatewaycredentialssource values are
                        // ignored.
                        connection.RDP.GatewayCredentialsSource = RDPGatewayCredentialsSource.Default;
                    }
                    else if (line.StartsWith("gatewaycredentialssource:i:1"))
                    {
                        connection.RDP.GatewayCredentialsSource = RDPGatewayCredentialsSource.Prompt;
                    }
                    else if (line.StartsWith("gatewaycredentialssource:i:4"))
                    {
                        connection.RDP.GatewayCredentialsSource = RDPGatewayCredentialsSource.AccessToken;
                    }
                    else if (line.StartsWith("gatewaycredentialssource:i:5"))
                    {
                        connection.RDP.GatewayCredentialsSource = RDPGatewayCredentialsSource.Adfs;
                    }
                    else if (line.StartsWith("gatewayaccesstoken:s:"))
                    {
                        // 21 is the length of the "gatewayaccesstoken:s:" prefix. The token text
                        // is copied unchanged.
                        connection.RDP.GatewayAccessToken = line.Substring(21);
                    }
                    else if (line.StartsWith("gatewayhostname:s:"))
                    {
                        // 18 is the length of the "gatewayhostname:s:" prefix.
                        connection.RDP.GatewayHostname = line.Substring(18);
                    }
                    else if (line.StartsWith("gatewayprofileusagemethod:i:0"))
                    {
                        connection.RDP.GatewayProfileUsageMethod = RDPGatewayProfileUsageMethod.Default;
                    }
                    else if (line.StartsWith("gatewayprofileusagemethod:i:1"))
                    {
                        connection.RDP.GatewayProfileUsageMethod = RDPGatewayProfileUsageMethod.Explicite;
                    }
                    else if (line.StartsWith("gatewayusagemethod:i:0"))
                    {
                        // gatewayusagemethod values 0 to 4 map in order to NoGateway,
                        // AlwaysUseGateway, DetectServerPolicy, DirectAsFallback and
                        // DetectServerLocation.
                        connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.NoGateway;
                    }
                    else if(line.StartsWith("gatewayusagemethod:i:1"))
                    {
                        connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.AlwaysUseGateway;
                    }
                    else if(line.StartsWith("gatewayusagemethod:i:2"))
                    {
                        connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.DetectServerPolicy;
                    }
                    else if(line.StartsWith("gatewayusagemethod:i:3"))
                    {
                        connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.DirectAsFallback;
                    }
                    else if(line.StartsWith("gatewayusagemethod:i:4"))
                    {
                        connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.DetectServerLocation;
                    }
                    else if (line.StartsWith("promptcredentialonce:i:0"))
                    {
                        connection.RDP.PromptCredentialOnce = false;
                    }
                    else if (line.StartsWith("promptcredentialonce:i:1"))
                    {
                        connection.RDP.PromptCredentialOnce = true;
                    }
                    else if (line.StartsWith("use multimon:i:0"))
                    {
                        connection.RDP.MultiMonitors = false;
                    }
                    else if (line.StartsWith("use multimon:i:1"))
                    {
                        connection.RDP.MultiMonitors = true;
                    }
                    else if (line.StartsWith("audiocapturemode:i:0"))
                    {
                        connection.RDP.AudioCaptureRedirectionMode = false;
                    }
                    else if (line.StartsWith("audiocapturemode:i:1"))
                    {
                        connection.RDP.AudioCaptureRedirectionMode = true;
                    }
                    else if (line.StartsWith("videoplaybackmode:i:0"))
                    {
                        connection.RDP.VideoPlaybackMode = RDPVideoPlaybackMode.DoNotUse;
                    }
                    else if (line.StartsWith("videoplaybackmode:i:1"))
                    {
                        connection.RDP.VideoPlaybackMode = RDPVideoPlaybackMode.AlwaysUse;
                    }
                    else if (line.StartsWith("connection type:i:0"))
                    {
                        // Values 0 to 6 map in order to Detect, Modem, Satellite, BroadBand, LAN,
                        // WAN and Autodetect; anything else is ignored.
                        connection.RDP.ConnectionType = RDPNetworkConnectionType.Detect;
                    }
                    else if (line.StartsWith("connection type:i:1"))
                    {
                        connection.RDP.ConnectionType = RDPNetworkConnectionType.Modem;
                    }
                    else if (line.StartsWith("connection type:i:2"))
                    {
                        connection.RDP.ConnectionType = RDPNetworkConnectionType.Satellite;
                    }
                    else if (line.StartsWith("connection type:i:3"))
                    {
                        connection.RDP.ConnectionType = RDPNetworkConnectionType.BroadBand;
                    }
                    else if (line.StartsWith("connection type:i:4"))
                    {
                        connection.RDP.ConnectionType = RDPNetworkConnectionType.LAN;
                    }
                    else if (line.StartsWith("connection type:i:5"))
                    {
                        connection.RDP.ConnectionType = RDPNetworkConnectionType.WAN;
                    }
                    else if (line.StartsWith("connection type:i:6"))
                    {
                        connection.RDP.ConnectionType = RDPNetworkConnectionType.Autodetect;
                    }
                    else if(line.ToLower().StartsWith("loadbalanceinfo:s:cookie: mstshash="))
                    {
                        // The lower-cased copy is used only for the test, so "Cookie: mstshash="
                        // matches in any letter case, while the value below is cut from the
                        // original line and keeps its case. This branch must stay ahead of the
                        // general loadbalanceinfo branch, which would otherwise take these lines.
                        try
                        {
                            // 35 is the length of "loadbalanceinfo:s:cookie: mstshash=". For a
                            // value "WebRole1#WebRole1_IN_0", the role name is "WebRole1"
                            // (everything before the first '#') and the instance id is 0 (the
                            // digits after the last '_').
                            string data = line.Substring(35);
                            int end = data.IndexOf('#');
                            // With no '#', IndexOf gives -1 and Substring throws. The empty catch
                            // swallows this, so none of the Azure fields or the RDP type are set
                            // for that line, and reading goes on.
                            string roleName = data.Substring(0, end);
                            connection.RDP.AzureRoleName = roleName;
                            
                            // With no '_', end is -1 and the whole data string is tried as the id,
                            // which parses only when it is all digits. A failed parse leaves
                            // AzureInstanceID unchanged but still marks the connection as an Azure
                            // VM.
                            end = data.LastIndexOf('_');
                            int id;
                            if(int.TryParse(data.Substring(end + 1, data.Length - end - 1), out id))
                            {
                                connection.RDP.AzureInstanceID = id;
                            }
                            connection.RDP.RDPType = RDPType.AzureVM;
                        }catch{}
                    }
                    else if (line.ToLower().StartsWith("pcb:s:"))
                    {
                        // From here on, keys are compared on a lower-cased copy, so they match in
                        // any letter case. The pcb value keeps its original text after the
                        // 6-character prefix.
                        connection.RDP.PreconnectionBlob = line.Substring(6);
                    }
                    else if (line.ToLower().StartsWith("remoteapplicationprogram:s:"))
                    {
                        connection.RDP.RemoteApplicationProgram = GetRemoteAppString(line, "remoteapplicationprogram");
                        // RemoteApp is only switched on when a non-empty program was read; an
                        // empty value leaves the flag as it was.
                        if (!String.IsNullOrEmpty(connection.RDP.RemoteApplicationProgram))
                        {
                            connection.RDP.RemoteApp = true;
                        }
                    }
                    else if (line.ToLower().StartsWith("shell working directory:s:"))
                    {
                        // These branches pass the full line and the key name to GetRDPStringValue,
                        // GetRDPBoolValue or GetRDPIntValue, and store whatever the helper
                        // returns.
                        connection.ShellWorkingDirectory = GetRDPStringValue(line, "shell working directory");
                    }
                    else if (line.ToLower().StartsWith("remoteapplicationcmdline:s:"))
                    {
                        connection.RDP.RemoteApplicationCmdLine = GetRDPStringValue(line, "remoteapplicationcmdline");
                    }
                    else if (line.ToLower().StartsWith("loadbalanceinfo:s:"))
                    {
                        // Reached only for loadbalanceinfo lines that are not mstshash cookies,
                        // because the earlier branch has already taken those.
                        connection.RDP.LoadBalanceInfo = GetRDPStringValue(line, "loadbalanceinfo");
                    }
                    else if (line.ToLower().StartsWith("workspace id:s:"))
                    {
                        connection.RDP.WorkspaceId = GetRDPStringValue(line, "workspace id");
                    }
                    else if (line.ToLower().StartsWith("alternate full address:s:"))
                    {
                        connection.RDP.AlternateFullAddress = GetRDPStringValue(line, "alternate full address");
                    }
                    else if (line.ToLower().StartsWith("use redirection server name:i:"))
                    {
                        connection.RDP.UseRedirectionServerName = GetRDPBoolValue(line, "use redirection server name");
                    }
                    else if (line.ToLower().StartsWith("userspecifiedservername:s:"))
                    {
                        connection.RDP.UserSpecifiedServerName = GetRDPStringValue(line, "UserSpecifiedServerName");
                    }
                    else if (line.ToLower().StartsWith("bandwidthautodetect:i:"))
                    {
                        connection.RDP.BandWidthAutoDetect = GetRDPBoolValue(line, "bandwidthautodetect");
                    }
                    else if (line.ToLower().StartsWith("alternate shell:s:"))
                    {
                        connection.AlternateShell = GetRDPStringValue(line, "alternate shell");
                    }
                    else if (line.ToLower().StartsWith("autoreconnect max retries:i:"))
                    {
                        // The retry count is the only value read through GetRDPIntValue; the other
                        // numeric keys in the chain are matched as whole literal lines.
                        connection.RDP.AutoReconnectionAttempts = GetRDPIntValue(line, "autoreconnect max retries");
                    }
                    else if (line.ToLower().StartsWith("rdgiskdcproxy:i:"))
                    {
                        connection.RDP.RDGIsKDCProxy = GetRDPBoolValue(line, "rdgiskdcproxy");
                    }
                    else if (line.ToLower().StartsWith("kdcproxyname:s:"))
                    {
                        connection.RDP.KDCProxyName = GetRDPStringValue(line, "kdcproxyname");
                    }
                    else if (line.ToLower().StartsWith("wvd endpoint pool:s:"))
                    {
                        connection.RDP.HostPoolId = GetRDPStringValue(line, "wvd endpoint pool");
                    }
                    else if (line.ToLower().StartsWith("resourceprovider:s:"))
                    {
                        connection.RDP.ResourceProvider = GetRDPStringValue(line, "resourceprovider");
                    }
                    else if (line.ToLower().StartsWith("diagnosticserviceurl:s:"))
                    {
                        connection.RDP.DiagnosticServiceUrl = GetRDPStringValue(line, "diagnosticserviceurl");
                    }
                    else if (line.ToLower().StartsWith("hubdiscoverygeourl:s:"))
                    {
                        connection.RDP.HubDiscoveryGeoUrl = GetRDPStringValue(line, "hubdiscoverygeourl");
                    }
                    else if (line.ToLower().StartsWith("armpath:s:"))
                    {
                        connection.RDP.HostPoolArmPath = GetRDPStringValue(line, "armpath");
                    }
                    else if (line.ToLower().StartsWith("geo:s:"))
                    {
                        connection.RDP.AzureGeography = GetRDPStringValue(line, "geo");
                    }
                }
                
                // Runs once, after every line is read, so width and height may appear in either
                // order. For example, desktopwidth:i:1920 with desktopheight:i:1080 selects
                // _1920x1080, while 1366 by 768, which is not in the list, falls to Automatic.
                if (bMainSize)
                {
                    if (width == 640 && height == 480)
                        connection.ScreenSize = ScreenSize._640x480;
                    else if (width == 800 && height == 600)
                        connection.ScreenSize = ScreenSize._800x600;
                    else if (width == 1024 && height == 768)
                        connection.ScreenSize = ScreenSize._1024x768;
                    else if (width == 1152 && height == 864)
                        connection.ScreenSize = ScreenSize._1152x864;
                    else if (width == 1280 && height == 1024)
                        connection.ScreenSize = ScreenSize._1280x1024;
                    else if (width == 1440 && height == 900)
                        connection.ScreenSize = ScreenSize._1440x900;
                    else if (width == 1600 && height == 1200)
                        connection.ScreenSize = ScreenSize._1600x1200;
                    else if (width == 1680 && height == 1050)
                        connection.ScreenSize = ScreenSize._1680x1050;
                    else if (width == 1920 && height == 1200)
                        connection.ScreenSize = ScreenSize._1920x1200;
                    else if (width == 1920 && height == 1080)
                        connection.ScreenSize = ScreenSize._1920x1080;
                    else
                        connection.ScreenSize = ScreenSize.Automatic;
                }

                // Reached only when the stream was read to its end and no assignment threw.
                return true;
            }
            catch
            {
                // Any exception lands here, whether from reading the stream, a null connection or
                // a property setter. Settings written before the failure stay on the connection,
                // because nothing is rolled back.
                UIManager.ShowErrorMessage(MsgResources.InvalidRemoteDesktopSession);
            }

            // Reached only through the catch, so false always means the import stopped part way.
            return false;
        }
	}
}
