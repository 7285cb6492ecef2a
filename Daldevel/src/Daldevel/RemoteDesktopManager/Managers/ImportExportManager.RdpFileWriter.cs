/*
 * Turns a Connection into the text of an RDP file and reads values back out of lines of such a
 * file on import. WriteToRDP appends one "name:type:value" line per setting to a StringBuilder, in
 * a fixed order. Each value comes from the connection, the global options, the policy or
 * RDPManager's conversion helpers. When the connection's screen size is Default, WriteToRDP also
 * writes the global screen settings back into the connection. On import, ImportFromRDPReader feeds
 * each line, plus running screen-size state, to ParseRDPLine, then applies the collected sizes
 * once at the end. The private Get*Value helpers cut the value out of a line after its "name:i:"
 * or "name:s:" prefix.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteManagement;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ImportExportManager
    {
        /// <summary>
        /// Returns the whole file as one string. It has a side effect: a Default screen size on the
        /// connection is overwritten with the global option. The openConnectionMode changes the
        /// winposstr, "prompt for credentials" and console lines.
        /// </summary>
        public static string WriteToRDP(Connection connection, OpenConnectionMode openConnectionMode)
        {
            var builder = new StringBuilder();

            // The destination screen is only read for FullScreen, DestinationSize and
            // DestinationWorkArea; the other sizes take their numbers from the connection.
            var screen = ScreenHelper.GetDestinationScreen(connection.DisplayMonitor);

            // This assigns into the caller's connection, so the global size persists after the
            // call. If the global option is itself Default, neither branch below runs and no
            // screen mode or desktop size lines are written.
            if (connection.ScreenSize == ScreenSize.Default)
            {
                connection.ScreenSize = OptionManager.Options.RDPDisplaySize;
                // Custom width and height are copied only when the global size is Custom, so a
                // Custom connection keeps its own dimensions.
                if (OptionManager.Options.RDPDisplaySize == ScreenSize.Custom)
                {
                    connection.RDP.CustomWidth = OptionManager.Options.RDPCustomWidth;
                    connection.RDP.CustomHeight = OptionManager.Options.RDPCustomHeight;
                }
            }

            if (connection.ScreenSize == ScreenSize.FullScreen)
            {
                builder.AppendLine("screen mode id:i:2"); //Always full screen mode
                builder.AppendLine(@"desktopwidth:i:" + screen.Bounds.Width);
                builder.AppendLine(@"desktopheight:i:" + screen.Bounds.Height);
            }
            else if (connection.ScreenSize != ScreenSize.Default)
            {
                // Every non-fullscreen, non-Default size gets windowed mode 1; only the width and
                // height source differs per case.
                builder.AppendLine(@"screen mode id:i:1"); //Default window size
                switch (connection.ScreenSize)
                {
                    case ScreenSize.Custom:
                        builder.AppendLine(@"desktopwidth:i:" + connection.RDP.CustomWidth);
                        builder.AppendLine(@"desktopheight:i:" + connection.RDP.CustomHeight);
                        break;
                    case ScreenSize.DestinationSize:
                        builder.AppendLine(@"desktopwidth:i:" + screen.Bounds.Width);
                        builder.AppendLine(@"desktopheight:i:" + screen.Bounds.Height);
                        break;
                    case ScreenSize.DestinationWorkArea:
                        builder.AppendLine(@"desktopwidth:i:" + screen.WorkingArea.Width);
                        // The caption height is taken off so the session fits inside a window in
                        // the work area. For example, a 1040 pixel high work area with a 23 pixel
                        // caption gives desktopheight 1017.
                        builder.AppendLine(@"desktopheight:i:" + (screen.WorkingArea.Height - screen.CaptionHeight));
                        break;
                    // Any other screen size falls back to the connection's own RdpScreenWidth and
                    // RdpScreenHeight.
                    default:
                        if (connection.ScreenSize != ScreenSize.Default)
                        {
                            builder.AppendLine(@"desktopwidth:i:" + connection.RdpScreenWidth);
                            builder.AppendLine(@"desktopheight:i:" + connection.RdpScreenHeight);
                        }
                        break;
                }

            }

            // The window position line is skipped entirely when the global option disables it.
            if (!OptionManager.Options.DisableRDPWinposstr)
            {
                builder.AppendLine(@"winposstr:s:" + RDPManager.GetWinposstr(connection, openConnectionMode));
            }

            builder.AppendLine(@"session bpp:i:" + RDPManager.GetColorValue(connection.ScreenColor));
            builder.AppendLine(@"full address:s:" + connection.Url);
            builder.AppendLine(@"compression:i:" + RDPManager.GetBooleanValue(connection.RDP.Compression));
            builder.AppendLine(@"keyboardhook:i:" + RDPManager.GetKeyboardHookValue(connection.KeyboardHook));
            builder.AppendLine(@"audiomode:i:" + RDPManager.GetSoundHookValue(connection.SoundHook));
            // An Inherit audio quality on the connection defers to the global audio quality
            // option; any other value is used directly.
            builder.AppendLine(@"audioqualitymode:i:" + (connection.RDP.AudioQualityMode == RDPAudioQualityMode.Inherit ? RDPManager.GetAudioQualityModeValue(OptionManager.Options.AudioQualityMode) : RDPManager.GetAudioQualityModeValue(connection.RDP.AudioQualityMode)));

            // Chooses between the per-drive string form and the on/off form of drive redirection,
            // depending on RDPManager.IsRemoteDesktop60.
            if (RDPManager.IsRemoteDesktop60)  //drivestoredirect
            {
                // The policy flag overrides the connection: with local drive sharing disabled, no
                // drives are redirected even if UsesHardDrives is set.
                if (connection.UsesHardDrives && !PolicyManager.Policy.DisableLocalDriveSharing)
                {
                    // A null or empty list, or a first entry equal to "True", means all drives.
                    // For example, ["True"] gives "*", while ["C:", "D:"] gives "C:;D:".
                    if (ArrayUtils.IsNullOrEmpty(connection.RDP.RedirectedDrives) || connection.RDP.RedirectedDrives.First() == true.ToString())
                    {
                        builder.AppendLine("drivestoredirect:s:*");
                    }
                    else
                    {
                        builder.AppendLine(@"drivestoredirect:s:" + StringUtils.Concat(connection.RDP.RedirectedDrives, ";"));
                    }
                }
                else
                {
                    // An empty value is written here rather than omitting the line.
                    builder.AppendLine(@"drivestoredirect:s:"); // No drive
                }
            }
            else //redirectdrives
            {
                builder.AppendLine(@"redirectdrives:i:" + RDPManager.GetBooleanValue(connection.UsesHardDrives && !PolicyManager.Policy.DisableLocalDriveSharing));
            }

            builder.AppendLine(@"redirectprinters:i:" + RDPManager.GetBooleanValue(connection.UsesPrinters));
            builder.AppendLine(@"redirectcomports:i:" + RDPManager.GetBooleanValue(connection.UsesSerialPorts));
            if (connection.UsesDevices)
            {
                builder.AppendLine(@"devicestoredirect:s:*");
            }
            if (connection.RDP.RedirectCameras)
            {
                // The USB device list is the connected cameras joined with ";". With no cameras
                // this value is empty, but the camera line below is still written.
                builder.AppendLine($@"usbdevicestoredirect:s:{string.Join(";", WmiManager.GetConnectedCameras())}");
                builder.AppendLine(@"camerastoredirect:s:*");
            }
            builder.AppendLine(@"redirectsmartcards:i:" + RDPManager.GetBooleanValue(connection.UsesSmartDevices));
            builder.AppendLine(@"redirectclipboard:i:" + RDPManager.GetBooleanValue(connection.UsesClipboard));
            // POS device redirection is always written as off.
            builder.AppendLine(@"redirectposdevices:i:0");
            builder.AppendLine(@"displayconnectionbar:i:" + RDPManager.GetBooleanValue(connection.DisplayConnectionBar));

            // No connection type line is written for Modem.
            if (connection.RDP.ConnectionType != RDPNetworkConnectionType.Modem)
                builder.AppendLine(@"connection type:i:" + RDPManager.GetIntValue(connection.RDP.ConnectionType).ToString());

            builder.AppendLine(@"autoreconnection enabled:i:" + RDPManager.GetBooleanValue(connection.AutoReconnection));

            //Only set max reconnect attempts if it's higher than 0
            if (connection.RDP.MaxReconnectAttempts > 0)
                builder.AppendLine(@"autoreconnect max retries:i:" + connection.RDP.MaxReconnectAttempts);

            builder.AppendLine(@"networkautodetect:i:" + RDPManager.GetBooleanValue(connection.RDP.NetworkAutoDetect));

            builder.AppendLine(@"authentication level:i:" + RDPManager.GetAuthentificationLevel(connection.AuthentificationLevel));
            builder.AppendLine(@"enablecredsspsupport:i:" + RDPManager.GetBooleanValue(connection.RDP.NetworkLevelAuthentication));
            // Credentials are prompted for whenever the connection asks for it, and also in the
            // three listed modes, whatever the connection's own setting.
            builder.AppendLine(@"prompt for credentials:i:" + RDPManager.GetBooleanValue(
                connection.PromptCredentials
                || openConnectionMode == OpenConnectionMode.DisguisedAs
                || openConnectionMode == OpenConnectionMode.ConsoleDisguisedAs
                || openConnectionMode == OpenConnectionMode.SendActionStartup
            ));
            // The security layer negotiation follows the NLA flag: 1 when
            // NetworkLevelAuthentication is on, otherwise 0.
            builder.AppendLine(!connection.RDP.NetworkLevelAuthentication ? @"negotiate security layer:i:0" : @"negotiate security layer:i:1");

            // On Mac the raw user name is written with variables expanded; elsewhere
            // GetUserNameFull supplies it. The domain is expanded in both cases.
            builder.AppendLine(@"username:s:" + (ApplicationManager.IsMac ? VariableManager.ExpandVariables(connection.RDP.UserName) : connection.RDP.GetUserNameFull()));
            builder.AppendLine(@"domain:s:" + VariableManager.ExpandVariables(connection.RDP.Domain));
            // RemoteApp mode needs both the flag and a non-empty program; otherwise the normal
            // alternate shell branch below is used.
            if (connection.RDP.RemoteApp && !string.IsNullOrEmpty(connection.RDP.RemoteApplicationProgram))
            {
                builder.AppendLine(@"remoteapplicationmode:i:1");

                /*
                    We only put v3 prefix when using a remoteapplication program and 
                    there's no 'drag and drop application' or 'executable' in the 'remote application program'.
                */
                string remoteApplicationProgram = connection.RDP.RemoteApplicationProgram.NullToEmpty();
                // The quote-stripped, uppercased copy is only used for the extension test; the
                // unmodified program string is what gets written.
                string remoteApplicationProgramCleaned = remoteApplicationProgram.RemoveQuotes().ToUpper();

                // Executables and batch files, and values already starting with "||" (checked on
                // the uncleaned string), are written unchanged and also as the application name.
                // For example, "notepad.exe" is written as is, while "MyApp" becomes "||MyApp"
                // with no name line. GetRemoteAppString strips the pipes again on import.
                if (remoteApplicationProgramCleaned.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) || remoteApplicationProgramCleaned.EndsWith(".bat", StringComparison.OrdinalIgnoreCase) || remoteApplicationProgram.StartsWith("||"))
                {
                    builder.AppendLine(@"remoteapplicationprogram:s:" + connection.RDP.RemoteApplicationProgram);
                    builder.AppendLine(@"remoteapplicationname:s:" + connection.RDP.RemoteApplicationProgram);
                }
                else
                {
                    builder.AppendLine(@"remoteapplicationprogram:s:" + @"||" + connection.RDP.RemoteApplicationProgram);
                }

                if (!string.IsNullOrEmpty(connection.RDP.RemoteApplicationCmdLine))
                {
                    builder.AppendLine(@"remoteapplicationcmdline:s:" + connection.RDP.RemoteApplicationCmdLine);
                }
                // In RemoteApp mode the shell is rdpinit.exe with an empty working directory,
                // replacing the connection's AlternateShell and ShellWorkingDirectory.
                builder.AppendLine(@"disableremoteappcapscheck:i:1");
                builder.AppendLine(@"alternate shell:s:rdpinit.exe");
                builder.AppendLine(@"shell working directory:s:");
            }
            else
            {
                builder.AppendLine(@"remoteapplicationmode:i:0");
                builder.AppendLine(@"alternate shell:s:" + connection.AlternateShell);
                builder.AppendLine(@"shell working directory:s:" + connection.ShellWorkingDirectory);
            }

            builder.AppendLine(@"disable cursor setting:i:" + RDPManager.GetBooleanValue(connection.DisableCursorSetting));

            // Console is requested by the connection or by the two console modes. Embedded and
            // SendActionStartup then force it off, even when connection.Console is set.
            bool console = connection.Console
                           || openConnectionMode == OpenConnectionMode.Console
                           || openConnectionMode == OpenConnectionMode.ConsoleDisguisedAs;
            if (openConnectionMode == OpenConnectionMode.Embedded || openConnectionMode == OpenConnectionMode.SendActionStartup)
                console = false;

            // Both the console and administrative session lines carry the same flag.
            builder.AppendLine(@"connect to console:i:" + RDPManager.GetBooleanValue(console));
            builder.AppendLine(@"administrative session:i:" + RDPManager.GetBooleanValue(console));

            builder.AppendLine(@"disable wallpaper:i:" + RDPManager.GetBooleanValue(connection.DisableWallpaper));
            builder.AppendLine(@"disable full window drag:i:" + RDPManager.GetBooleanValue(connection.DisableFullWindowDrag));
            builder.AppendLine(@"allow desktop composition:i:" + RDPManager.GetBooleanValue(connection.DesktopComposition));
            builder.AppendLine(@"allow font smoothing:i:" + RDPManager.GetBooleanValue(connection.FontSmoothing));
            builder.AppendLine(@"disable menu anims:i:" + RDPManager.GetBooleanValue(connection.DisableMenuAnims));
            builder.AppendLine(@"disable themes:i:" + RDPManager.GetBooleanValue(connection.DisableThemes));
            // The value is inverted: a persistent bitmap cache is enabled when DisableBitmapCache
            // is false.
            builder.AppendLine(@"bitmapcachepersistenable:i:" + RDPManager.GetBooleanValue(!connection.DisableBitmapCache));
            builder.AppendLine(@"BBarPinned:i:" + RDPManager.GetBooleanValue(connection.RDP.BarPinned));

            // The converted integer is kept because it is both written out and tested below.
            int gateWayCredentialsSource = RDPManager.GetIntValue(connection.RDP.GatewayCredentialsSource);

            builder.AppendLine(@"gatewaycredentialssource:i:" + gateWayCredentialsSource);

            // The access token line is added only when the credentials source converts to 5.
            if (gateWayCredentialsSource == 5)
            {
                builder.AppendLine(@"gatewayaccesstoken:s:" + connection.RDP.GatewayAccessToken);
            }

            builder.AppendLine(@"gatewayhostname:s:" + connection.RDP.GatewayHostname);
            builder.AppendLine(@"gatewayprofileusagemethod:i:" + RDPManager.GetIntValue(connection.RDP.GatewayProfileUsageMethod));
            builder.AppendLine(@"gatewayusagemethod:i:" + RDPManager.GetIntValue(connection.RDP.GatewayUsageMethod));
            builder.AppendLine(@"promptcredentialonce:i:" + RDPManager.GetBooleanValue(connection.RDP.PromptCredentialOnce));

            // Smart sizing is on for Smart mode, for the DestinationWorkArea screen size, or for
            // Global mode when the global option is Smart. DestinationWorkArea therefore turns on
            // both smart sizing and dynamic resolution.
            bool smartsizing = connection.RDP.ScreenSizingMode == RDPScreenSizingMode.Smart ||
                               connection.ScreenSize == ScreenSize.DestinationWorkArea ||
                               (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.Global && OptionManager.Options.RDPScreenSizingMode == RDPScreenSizingMode.Smart);

            // Same pattern as smart sizing, but keyed on AutoAdjust.
            bool dynamicresolution = connection.RDP.ScreenSizingMode == RDPScreenSizingMode.AutoAdjust ||
                                    connection.ScreenSize == ScreenSize.DestinationWorkArea ||
                                    (connection.RDP.ScreenSizingMode == RDPScreenSizingMode.Global && OptionManager.Options.RDPScreenSizingMode == RDPScreenSizingMode.AutoAdjust);

            builder.AppendLine(@"smart sizing:i:" + RDPManager.GetBooleanValue(smartsizing));
            builder.AppendLine(@"dynamic resolution:i:" + RDPManager.GetBooleanValue(dynamicresolution));

            if (connection.RDP.MultiMonitors)
            {
                builder.AppendLine(@"use multimon:i:1");

                if (!string.IsNullOrWhiteSpace(connection.RDP.SelectedMonitors))
                {
                    // The pattern matches whole runs of digits, so "1; 3, 10" yields "1,3,10". A
                    // value with no digits still writes the line with an empty list.
                    Regex digitsOnly = new Regex("([0-9])+");

                    MatchCollection matchlist = digitsOnly.Matches(connection.RDP.SelectedMonitors);

                    //This converts list of number to string array to join them with ",".
                    //Checks to ensure we have selected monitors and if we do adds them.
                    string selectedMonitors = string.Join(",", matchlist.Cast<Match>().Select(match => match.Value).ToArray());
                    builder.AppendLine($@"selectedmonitors:s:{selectedMonitors}");
                }
            }

            builder.AppendLine(@"videoplaybackmode:i:" + RDPManager.GetIntValue(connection.RDP.VideoPlaybackMode));
            builder.AppendLine(@"audiocapturemode:i:" + RDPManager.GetBooleanValue(connection.RDP.AudioCaptureRedirectionMode));

            if (!string.IsNullOrEmpty(connection.RDP.AlternateFullAddress))
                builder.AppendLine(@"alternate full address:s:" + connection.RDP.AlternateFullAddress);

            // Written only when true, so the value on this line is always 1.
            if (connection.RDP.UseRedirectionServerName)
                builder.AppendLine(@"use redirection server name:i:" + RDPManager.GetBooleanValue(connection.RDP.UseRedirectionServerName));

            if (!string.IsNullOrEmpty(connection.RDP.UserSpecifiedServerName))
                builder.AppendLine(@"UserSpecifiedServerName:s:" + connection.RDP.UserSpecifiedServerName);

            if (!string.IsNullOrEmpty(connection.RDP.WorkspaceId))
                builder.AppendLine(@"workspace id:s:" + connection.RDP.WorkspaceId);

            builder.AppendLine(@"bandwidthautodetect:i:" + RDPManager.GetBooleanValue(connection.RDP.BandWidthAutoDetect));

            if (!string.IsNullOrEmpty(connection.RDP.AzureRoleName))
            {
                // An Azure role name takes precedence, and only one load balance line is ever
                // written. For example, role "Web" with instance "0" gives "Cookie:
                // mstshash=Web#Web_IN_0".
                builder.AppendLine($@"LoadBalanceInfo:s:Cookie: mstshash={connection.RDP.AzureRoleName}#{connection.RDP.AzureRoleName}_IN_{connection.RDP.AzureInstanceID}");
            }
            else if (!string.IsNullOrEmpty(connection.RDP.LoadBalanceInfo))
            {
                builder.AppendLine(@"loadbalanceinfo:s:" + connection.RDP.LoadBalanceInfo);
            }

            if (!string.IsNullOrEmpty(connection.RDP.PreconnectionBlob))
                builder.AppendLine(@"pcb:s:" + connection.RDP.PreconnectionBlob);

            if (connection.RDP.PromptForCredsOnClient)
                builder.AppendLine(@"prompt for credentials on client:i:1");

            /* KdcProxyName can either be a URL or a plain value. ie.
                   * 
                   * KdcProxyName:s:use.kdcproxy.wvd.microsoft.com
                   * KdcProxyName:s:https://use.kdcproxy.wvd.microsoft.com/KdcProxy
                   * 
                   * And we have backup setting that goes in another entry. ie.
                   * 
                   * KdcProxyUrl:s:https://use.kdcproxy.wvd.microsoft.com/KdcProxy
                   * 
                   * KdcProxyName must be sent without https://
                   * elsewise mstsc will display the following error message:
                   * "This remote computer requires Remote Desktop Connection version 5.2 or later. 
                   * Provided more information and RDPFileVersion".
                   */
            if (connection.RDP.RDGIsKDCProxy)
            {
                builder.AppendLine(@"rdgiskdcproxy:i:1");
            }

            // Both the name and the URL are derived from the one stored KDCProxyName value by the
            // RDPManager converters.
            if (!string.IsNullOrEmpty(connection.RDP.KDCProxyName))
            {
                string kdcProxyName = RDPManager.KdcProxyUrlToName(connection.RDP.KDCProxyName);
                string kdcProxyUrl = RDPManager.KdcProxyNameToUrl(connection.RDP.KDCProxyName);

                // The name line is written only when RDPManager accepts it; the URL line below is
                // written whenever the stored value is non-empty.
                if (RDPManager.IsKdcProxyNameSafe(kdcProxyName))
                {
                    builder.AppendLine($@"kdcproxyname:s:{kdcProxyName}");
                }

                builder.AppendLine($@"kdcproxyurl:s:{kdcProxyUrl}");
            }

            /* MouseJiggler implementation. */
            if (connection.RDP.EnableMouseJiggler != Daldevel.RemoteDesktopManager.DefaultBoolean.Disabled)
            {
                // Any setting other than Disabled turns the jiggler on; the enable line is always
                // written as 1 and the method is converted to its integer form.
                int interval = connection.RDP.MouseJigglerInterval;
                int method = RDPManager.GetMouseJigglerMethodIntValue(connection.RDP.MouseJigglerMethod);

                builder.AppendLine($@"EnableMouseJiggler:i:1");
                builder.AppendLine($@"MouseJigglerInterval:i:{interval}");
                builder.AppendLine($@"MouseJigglerMethod:i:{method}");
            }

            if (connection.RDP.PasswordContainsSCardPin)
            {
                // Only reached when the flag is true, so the value is always 1.
                builder.AppendLine($@"PasswordContainsSCardPin:i:{RDPManager.GetBooleanValue(connection.RDP.PasswordContainsSCardPin)}");
            }

            if (!string.IsNullOrEmpty(connection.RDP.HostPoolId))
            {
                builder.AppendLine($@"wvd endpoint pool:s:{connection.RDP.HostPoolId}");
            }

            if (!string.IsNullOrEmpty(connection.RDP.ResourceProvider))
            {
                builder.AppendLine($@"resourceprovider:s:{connection.RDP.ResourceProvider}");
            }

            if (!string.IsNullOrEmpty(connection.RDP.DiagnosticServiceUrl))
            {
                builder.AppendLine($@"diagnosticserviceurl:s:{connection.RDP.DiagnosticServiceUrl}");
            }

            if (!string.IsNullOrEmpty(connection.RDP.HubDiscoveryGeoUrl))
            {
                builder.AppendLine($@"hubdiscoverygeourl:s:{connection.RDP.HubDiscoveryGeoUrl}");
            }

            if (!string.IsNullOrEmpty(connection.RDP.HostPoolArmPath))
            {
                builder.AppendLine($@"armpath:s:{connection.RDP.HostPoolArmPath}");
            }

            if (!string.IsNullOrEmpty(connection.RDP.AzureGeography))
            {
                builder.AppendLine($@"geo:s:{connection.RDP.AzureGeography}");
            }

            // Lines keep the order they were appended, each ending with the platform newline from
            // AppendLine.
            return builder.ToString();
        }

        /// <summary>
        /// Assumes the line starts with "propertyName:i:" and skips that many characters without
        /// checking that the name matches. For example, "compression:i:1" skips 14 characters,
        /// reads "1" and returns true. A line no longer than the prefix, or any value other than
        /// "1" after trimming, returns false.
        /// </summary>
        private static bool GetRDPBoolValue(string line, string propertyName)
        {
            int index = ($@"{propertyName}:i:").Length;
            if (line.Length <= index)
            {
                return false;
            }

            return line.Substring(index).Trim() == "1";
        }

        /// <summary>
        /// Same prefix skipping as the bool reader: "audiomode:i:2" returns 2, and a line with
        /// nothing after the prefix returns 0. A non-numeric value makes int.Parse throw a
        /// FormatException.
        /// </summary>
        private static int GetRDPIntValue(string line, string propertyName)
        {
            int index = ($@"{propertyName}:i:").Length;
            if (line.Length <= index)
            {
                return 0;
            }

            return int.Parse(line.Substring(index).Trim());
        }

        /// <summary>
        /// Unlike the int and bool readers, the value is returned untrimmed, so spaces after the
        /// prefix are kept.
        /// </summary>
        private static string GetRDPStringValue(string line, string propertyName)
        {

            int index = ($@"{propertyName}:s:").Length;
            if (line.Length > index)
            {
                return line.Substring(index);
            }

            return string.Empty;
        }

        /// <summary>
        /// Same as GetRDPStringValue, except that the leading pipe characters are removed.
        /// </summary>
        private static string GetRemoteAppString(string line, string propertyName)
        {
            int index = ($@"{propertyName}:s:").Length;
            if (line.Length > index)
            {
                //Trim to remove || which prefix the program. If it's a real drag and drop app, there shouldn't be the ||, otherwise
                //there will be an error.
                return line.Substring(index).TrimStart('|');
            }

            return string.Empty;
        }

        /// <summary>
        /// Fills the given connection from the reader's lines; the reader is read to its end but is
        /// not disposed here.
        /// </summary>
        private static void ImportFromRDPReader(Connection connection, TextReader reader)
        {
            // autoScreenSize starts true and both dimensions start at 0. They are passed by
            // reference so ParseRDPLine can update them as lines arrive, and sizes are applied
            // only once, after all lines are read.
            bool autoScreenSize = true;
            int tempScreenWidth = 0;
            int tempScreenHeight = 0;

            // Reads until ReadLine returns null at the end of the input; each line is parsed
            // independently, in file order.
            for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
            {
                ParseRDPLine(line, connection, ref autoScreenSize, ref tempScreenWidth, ref tempScreenHeight);
            }

            // The collected width and height are only applied if no line parsed earlier set
            // autoScreenSize to false.
            if (autoScreenSize)
            {
                LoadScreenSizes(connection, tempScreenWidth, tempScreenHeight);
            }
        }

        /// <summary>
        /// List of currently loaded SessionImport plugins.
        /// </summary>
        private static readonly List<ISessionImportAddOn> sessionImportAddOns = new List<ISessionImportAddOn>();
    }
}
