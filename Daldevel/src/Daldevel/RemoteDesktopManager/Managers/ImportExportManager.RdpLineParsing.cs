/*
 * Sorts files chosen for import, turns the key:type:value lines of an RDP file into settings on a
 * Connection, builds and reads vault exports, and finds connections by host.
 * SplitImportOrLinkFiles splits file names into files to import and files to link, asking the user
 * at most once how RDP files should be handled. ParseRDPLine takes one line per call and writes
 * the matching setting onto the Connection. Desktop width, height and a flag are kept in ref
 * parameters rather than on the Connection; they have the same shape as the arguments
 * LoadScreenSizes takes. The export path filters and prepares an engine's connections before
 * converting them. DeserializeRDXFile reads, unprotects and deserializes a vault file, and
 * ExistConnectionList compares each connection's host against a computer name or IP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Services;
using static Daldevel.Utils.ExtensionUtils;
using static Daldevel.Utils.ArrayUtils;
using static Daldevel.Utils.StringUtils;
using DialogResult = System.Windows.Forms.DialogResult;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static partial class ImportExportManager
	{
		/// <summary>
		/// Returns false only when the user cancels the prompt, and both outs are null then;
		/// otherwise both outs are arrays, possibly empty. A file matching none of the three type
		/// checks goes into neither list. A null forcelinkRDP means "ask on the first RDP file";
		/// true links every RDP file and false imports every one without asking.
		/// </summary>
		private static bool SplitImportOrLinkFiles(IEnumerable<string> fileNames, out string[] filesToImport, out string[] filesToLink, bool? forcelinkRDP = null)
		{
			List<string> importFiles = new List<string>();
			List<string> linkedFiles = new List<string>();

			foreach (string filename in fileNames)
			{
				if (FileManager.IsRDPConfigurationFile(filename))
				{
					if (forcelinkRDP == null)
					{
						// Set before the dialog so that Yes, or any result not handled below,
						// leaves the flag non-null and false. Later RDP files in the same call
						// then skip the prompt and are imported.
						forcelinkRDP = false;
						// Yes keeps forcelinkRDP false, so RDP files are imported; No switches it
						// to true, so they are linked; Cancel ends the whole call.
						var result = UIManager.ShowYesNoCancelMessage(ImageResources.GetSvgLargeImage(SvgNames.Import), MsgResources.LinkRDPOrImportContent, MsgResources.ImportRDPcontent, MsgResources.LinkToRDPfile);
						switch (result)
						{
							case DialogResult.Yes:
								break;
							case DialogResult.Cancel:
								// Out parameters must be assigned before returning. Files already
								// sorted in earlier iterations are discarded with the lists.
								filesToImport = null;
								filesToLink = null;
								return false;
							case DialogResult.No:
								forcelinkRDP = true;
								break;
							default:
								break;
						}
					}

					if (forcelinkRDP == true)
					{
						linkedFiles.Add(filename);
					}
					else
					{
						importFiles.Add(filename);
					}
				}
				else if (FileManager.IsVNCConfigurationFile(filename))
				{
					// VNC files are linked whatever forcelinkRDP holds, and they never trigger the
					// prompt.
					linkedFiles.Add(filename);
				}
				else if (FileManager.IsRDMFile(filename))
				{
					importFiles.Add(filename);
				}
			}

			// Both arrays keep the order in which fileNames yielded the files.
			filesToImport = importFiles.ToArray();
			filesToLink = linkedFiles.ToArray();

			return true;
		}

		/// <summary>
		/// Picks a preset by width first, then checks the height inside that case; a height that
		/// does not match breaks out to Custom. For example, 1920 by 1080 gives Size1920x1080, 1920
		/// by 1000 gives Custom, and 0 by 0 (nothing parsed) gives Custom.
		/// </summary>
		private static void LoadScreenSizes(Connection connection, int height, int width)
		{
			switch (width)
			{
				case 640:
					if (height == 480)
					{
						connection.ScreenSize = ScreenSize.Size640x480;
						return;
					}

					break;

				case 800:
					if (height == 600)
					{
						connection.ScreenSize = ScreenSize.Size800x600;
						return;
					}

					break;

				case 1024:
					if (height == 768)
					{
						connection.ScreenSize = ScreenSize.Size1024x768;
						return;
					}

					break;

				case 1152:
					if (height == 864)
					{
						connection.ScreenSize = ScreenSize.Size1280x1024;
						return;
					}

					break;

				case 1280:
					if (height == 1024)
					{
						connection.ScreenSize = ScreenSize.Size1280x1024;
						return;
					}

					break;

				case 1440:
					if (height == 900)
					{
						connection.ScreenSize = ScreenSize.Size1440x900;
						return;
					}

					break;

				case 1600:
					if (height == 1200)
					{
						connection.ScreenSize = ScreenSize.Size1600x1200;
						return;
					}

					break;

				case 1680:
					if (height == 1050)
					{
						connection.ScreenSize = ScreenSize.Size1680x1050;
						return;
					}

					break;

				// 1920 is the only width with two accepted heights.
				case 1920:
					if (height == 1200)
					{
						connection.ScreenSize = ScreenSize.Size1920x1200;
						return;
					}
					else if (height == 1080)
					{
						connection.ScreenSize = ScreenSize.Size1920x1080;
						return;
					}

					break;
			}
			// Reached for any width without a case, and for a known width whose height did not
			// match.
			connection.ScreenSize = ScreenSize.Custom;
		}

		/// <summary>
		/// The branches are tested in order and the first match returns, so a key whose prefix
		/// overlaps another's must come before it. Up to the mouse jiggler keys, comparisons are
		/// case-sensitive; from there on, most keys are matched case-insensitively through ToLower
		/// against lowercase literals. A line matching no branch leaves the connection unchanged.
		/// Because each call overwrites, the last occurrence of a key in the file wins.
		/// </summary>
		private static void ParseRDPLine(string line, Connection connection, ref bool loadScreenSizes, ref int height, ref int width)
		{
			// Full screen clears loadScreenSizes so later desktopwidth and desktopheight lines are
			// ignored. Values parsed before this line stay in width and height.
			if (line.Equals("screen mode id:i:2"))
			{
				connection.ScreenSize = ScreenSize.FullScreen;
				loadScreenSizes = false;
				return;
			}

			if (line.StartsWith("desktopwidth:i:") && loadScreenSizes)
			{
				// 15 is the length of "desktopwidth:i:", so s is the text after the prefix.
				string s = line.Substring(15);

				// On failure TryParse sets width to 0, overwriting any earlier value, and
				// LoadScreenSizes then maps it to Custom.
				int.TryParse(s, out width);
				return;
			}

			if (line.StartsWith("desktopheight:i:") && loadScreenSizes)
			{
				// 16 is the length of "desktopheight:i:".
				string s = line.Substring(16);

				int.TryParse(s, out height);
				return;
			}

			if (line.StartsWith("server port:i:"))
			{
				int port;
				// A non-numeric port does not return here. It is the first branch of this else-if
				// chain, so control skips the chain and leaves the method with HostPort unchanged.
				if (int.TryParse(line.Substring(14), out port))
				{
					connection.HostPort = port;
					return;
				}
			}
			else if (line.StartsWith("full address:s:"))
			{
				// The whole value after "full address:s:" is stored as written; it is not split
				// into host and port.
				connection.Url = line.Substring(15);
				return;
			}
			else if (line.Equals("redirectdrives:i:1") || line.Equals("drivestoredirect:s:*"))
			{
				connection.UsesHardDrives = true;
				return;
			}
			else if (line.Equals("devicestoredirect:s:*"))
			{
				connection.UsesDevices = true;
				return;
			}
			else if (line.Equals("redirectdrives:i:0"))
			{
				connection.UsesHardDrives = false;
				return;
			}
			else if (line.Equals("redirectprinters:i:1"))
			{
				connection.UsesPrinters = true;
				return;
			}
			else if (line.Equals("redirectprinters:i:0"))
			{
				connection.UsesPrinters = false;
				return;
			}
			else if (line.StartsWith("camerastoredirect:s:"))
			{
				// Any value, including an empty one, turns camera redirection on.
				connection.RDP.RedirectCameras = true;
				return;
			}
			else if (line.StartsWith("username:s:"))
			{
				connection.RDP.UserName = line.Substring(11);
				return;
			}
			else if (line.StartsWith("domain:s:"))
			{
				connection.RDP.Domain = line.Substring(9);
				return;
			}
			else if (line.Equals("connect to console:i:1"))
			{
				connection.Console = true;
				return;
			}
			else if (line.Equals("connect to console:i:0"))
			{
				connection.Console = false;
				return;
			}
			else if (line.Equals("administrative session:i:1"))
			{
				connection.Console = true;
				return;
			}
			else if (line.Equals("administrative session:i:0"))
			{
				connection.Console = false;
				return;
			}
			else if (line.Equals("compression:i:0"))
			{
				connection.RDP.Compression = false;
				return;
			}
			else if (line.Equals("compression:i:1"))
			{
				connection.RDP.Compression = true;
				return;
			}
			else if (line.Equals("disable wallpaper:i:1"))
			{
				connection.DisableWallpaper = true;
				return;
			}
			else if (line.Equals("disable wallpaper:i:0"))
			{
				connection.DisableWallpaper = false;
				return;
			}
			else if (line.Equals("disable full window drag:i:1"))
			{
				connection.DisableFullWindowDrag = true;
				return;
			}
			else if (line.Equals("disable full window drag:i:0"))
			{
				connection.DisableFullWindowDrag = false;
				return;
			}
			else if (line.Equals("disable menu anims:i:1"))
			{
				connection.DisableMenuAnims = true;
				return;
			}
			else if (line.Equals("disable menu anims:i:0"))
			{
				connection.DisableMenuAnims = false;
				return;
			}
			else if (line.Equals("disable themes:i:1"))
			{
				connection.DisableThemes = true;
				return;
			}
			else if (line.Equals("disable themes:i:0"))
			{
				connection.DisableThemes = false;
				return;
			}
			else if (line.Equals("bitmapcachepersistenable:i:1"))
			{
				connection.DisableBitmapCache = false;
				return;
			}
			else if (line.Equals("bitmapcachepersistenable:i:0"))
			{
				connection.DisableBitmapCache = true;
				return;
			}
			else if (line.Equals("prompt for credentials:i:1"))
			{
				connection.PromptCredentials = true;
				return;
			}
			else if (line.Equals("prompt for credentials:i:0"))
			{
				connection.PromptCredentials = false;
				return;
			}
			else if (line.Equals("networkautodetect:i:1"))
			{
				connection.RDP.NetworkAutoDetect = true;
				return;
			}
			else if (line.Equals("networkautodetect:i:0"))
			{
				connection.RDP.NetworkAutoDetect = false;
				return;
			}
			else if (line.Equals("enablecredsspsupport:i:1"))
			{
				connection.RDP.NetworkLevelAuthentication = true;
				return;
			}
			else if (line.Equals("enablecredsspsupport:i:0"))
			{
				connection.RDP.NetworkLevelAuthentication = false;
				return;
			}
			else if (line.StartsWith("allow desktop composition:i:1"))
			{
				connection.DesktopComposition = true;
				return;
			}
			else if (line.StartsWith("allow desktop composition:i:0"))
			{
				connection.DesktopComposition = false;
				return;
			}
			else if (line.StartsWith("prompt for credentials on client:i:1"))
			{
				connection.RDP.PromptForCredsOnClient = true;
				return;
			}
			else if (line.StartsWith("disable cursor setting:i:1"))
			{
				connection.DisableCursorSetting = true;
				return;
			}
			else if (line.StartsWith("disable cursor setting:i:0"))
			{
				connection.DisableCursorSetting = false;
				return;
			}
			else if (line.StartsWith("allow font smoothing:i:0"))
			{
				connection.FontSmoothing = false;
				return;
			}
			else if (line.StartsWith("allow font smoothing:i:1"))
			{
				connection.FontSmoothing = true;
				return;
			}
			else if (line.StartsWith("autoreconnection enabled:i:0"))
			{
				connection.AutoReconnection = false;
				return;
			}
			else if (line.StartsWith("autoreconnection enabled:i:1"))
			{
				connection.AutoReconnection = true;
				return;
			}
			else if (line.StartsWith("redirectclipboard:i:0"))
			{
				connection.UsesClipboard = false;
				return;
			}
			else if (line.StartsWith("redirectclipboard:i:1"))
			{
				connection.UsesClipboard = true;
				return;
			}
			else if (line.StartsWith("redirectsmartcards:i:0"))
			{
				connection.UsesSmartDevices = false;
				return;
			}
			else if (line.StartsWith("redirectsmartcards:i:1"))
			{
				connection.UsesSmartDevices = true;
				return;
			}
			else if (line.StartsWith("redirectcomports:i:0"))
			{
				connection.UsesSerialPorts = false;
				return;
			}
			else if (line.StartsWith("redirectcomports:i:1"))
			{
				connection.UsesSerialPorts = true;
				return;
			}
			else if (line.StartsWith("session bpp:i:8"))
			{
				connection.ScreenColor = ScreenColor.Color256;
				return;
			}
			else if (line.StartsWith("session bpp:i:15"))
			{
				connection.ScreenColor = ScreenColor.Color15Bit;
				return;
			}
			else if (line.StartsWith("session bpp:i:16"))
			{
				connection.ScreenColor = ScreenColor.Color16Bit;
				return;
			}
			else if (line.StartsWith("session bpp:i:24"))
			{
				connection.ScreenColor = ScreenColor.Color24Bit;
				return;
			}
			else if (line.StartsWith("session bpp:i:32"))
			{
				connection.ScreenColor = ScreenColor.Color32Bit;
				return;
			}
			else if (line.StartsWith("audiomode:i:0"))
			{
				connection.SoundHook = SoundHook.LocalComputer;
				return;
			}
			else if (line.StartsWith("audiomode:i:1"))
			{
				connection.SoundHook = SoundHook.RemoteComputer;
				return;
			}
			else if (line.StartsWith("audiomode:i:2"))
			{
				connection.SoundHook = SoundHook.NoSound;
				return;
			}
			else if (line.StartsWith("audioqualitymode:i:0"))
			{
				connection.RDP.AudioQualityMode = RDPAudioQualityMode.Dynamic;
				return;
			}
			else if (line.StartsWith("audioqualitymode:i:1"))
			{
				connection.RDP.AudioQualityMode = RDPAudioQualityMode.Medium;
				return;
			}
			else if (line.StartsWith("audioqualitymode:i:2"))
			{
				connection.RDP.AudioQualityMode = RDPAudioQualityMode.High;
				return;
			}
			else if (line.StartsWith("keyboardhook:i:2"))
			{
				connection.KeyboardHook = KeyboardHook.WhileFullScreen;
				return;
			}
			else if (line.StartsWith("keyboardhook:i:0"))
			{
				connection.KeyboardHook = KeyboardHook.Local;
				return;
			}
			else if (line.StartsWith("keyboardhook:i:1"))
			{
				connection.KeyboardHook = KeyboardHook.Remote;
				return;
			}
			else if (line.StartsWith("EnableMouseJiggler:i:", StringComparison.OrdinalIgnoreCase))
			{
				bool value = GetRDPBoolValue(line, "EnableMouseJiggler");
				connection.RDP.EnableMouseJiggler = value ? DefaultBoolean.True : DefaultBoolean.False;
				return;
			}
			else if (line.StartsWith("MouseJigglerInterval:i:", StringComparison.OrdinalIgnoreCase))
			{
				connection.RDP.MouseJigglerInterval = GetRDPIntValue(line, "MouseJigglerInterval");
				return;
			}
			else if (line.StartsWith("MouseJigglerMethod:i:", StringComparison.OrdinalIgnoreCase))
			{
				// The integer read from the line is converted to the enum by RDPManager rather
				// than cast here.
				connection.RDP.MouseJigglerMethod = Daldevel.RemoteDesktopManager.RDPManager.GetMouseJigglerMethodEnumValue(GetRDPIntValue(line, "MouseJigglerMethod"));
				return;
			}
			else if (line.StartsWith("authentication level:i:0"))
			{
				connection.AuthentificationLevel = AuthentificationLevel.NoAuth;
				return;
			}
			else if (line.StartsWith("authentication level:i:1"))
			{
				connection.AuthentificationLevel = AuthentificationLevel.AuthentificationRequired;
				return;
			}
			else if (line.StartsWith("authentication level:i:2"))
			{
				connection.AuthentificationLevel = AuthentificationLevel.WarnIfFailed;
				return;
			}
			else if (line.StartsWith("BBarPinned:i:0"))
			{
				connection.RDP.BarPinned = false;
				return;
			}
			else if (line.StartsWith("BBarPinned:i:1"))
			{
				connection.RDP.BarPinned = true;
				return;
			}
			else if (line.StartsWith("smart sizing:i:1"))
			{
				connection.RDP.ScreenSizingMode = RDPScreenSizingMode.Smart;
				return;
			}
			else if (line.StartsWith("dynamic resolution:i:1"))
			{
				connection.RDP.ScreenSizingMode = RDPScreenSizingMode.DynamicResize;
				return;
			}
			else if (line.StartsWith("gatewaycredentialssource:i:0"))
			{
				connection.RDP.GatewayCredentialsSource = RDPGatewayCredentialsSource.Ntlm;
				return;
			}
			else if (line.StartsWith("gatewaycredentialssource:i:1"))
			{
				connection.RDP.GatewayCredentialsSource = RDPGatewayCredentialsSource.Smartcard;
				return;
			}
			else if (line.StartsWith("gatewaycredentialssource:i:4"))
			{
				connection.RDP.GatewayCredentialsSource = RDPGatewayCredentialsSource.UserAndPassword;
				return;
			}
			else if (line.StartsWith("gatewaycredentialssource:i:5"))
			{
				connection.RDP.GatewayCredentialsSource = RDPGatewayCredentialsSource.OpenIdGateway;
				return;
			}
			else if (line.StartsWith("gatewayaccesstoken:s:"))
			{
				// 21 is the length of "gatewayaccesstoken:s:", and 18 below is the length of
				// "gatewayhostname:s:".
				connection.RDP.GatewayAccessToken = line.Substring(21);
				return;
			}
			else if (line.StartsWith("gatewayhostname:s:"))
			{
				connection.RDP.GatewayHostname = line.Substring(18);
				return;
			}
			else if (line.StartsWith("gatewayprofileusagemethod:i:0"))
			{
				connection.RDP.GatewayProfileUsageMethod = RDPGatewayProfileUsageMethod.AutoDetect;
				return;
			}
			else if (line.StartsWith("gatewayprofileusagemethod:i:1"))
			{
				connection.RDP.GatewayProfileUsageMethod = RDPGatewayProfileUsageMethod.Explicit;
				return;
			}
			else if (line.StartsWith("gatewayusagemethod:i:0"))
			{
				connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.AutoDetect;
				return;
			}
			else if (line.StartsWith("gatewayusagemethod:i:1"))
			{
				connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.Always;
				return;
			}
			else if (line.StartsWith("gatewayusagemethod:i:2"))
			{
				connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.Never;
				return;
			}
			else if (line.StartsWith("gatewayusagemethod:i:3"))
			{
				connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.AutoDetectLocal;
				return;
			}
			else if (line.StartsWith("gatewayusagemethod:i:4"))
			{
				connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.Default;
				return;
			}
			else if (line.StartsWith("promptcredentialonce:i:0"))
			{
				connection.RDP.PromptCredentialOnce = false;
				return;
			}
			else if (line.StartsWith("promptcredentialonce:i:1"))
			{
				connection.RDP.PromptCredentialOnce = true;
				return;
			}
			else if (line.StartsWith("use multimon:i:0"))
			{
				connection.RDP.MultiMonitors = false;
				return;
			}
			else if (line.StartsWith("use multimon:i:1"))
			{
				connection.RDP.MultiMonitors = true;
				return;
			}
			else if (line.StartsWith("audiocapturemode:i:0"))
			{
				connection.RDP.AudioCaptureRedirectionMode = false;
				return;
			}
			else if (line.StartsWith("audiocapturemode:i:1"))
			{
				connection.RDP.AudioCaptureRedirectionMode = true;
				return;
			}
			else if (line.StartsWith("videoplaybackmode:i:0"))
			{
				connection.RDP.VideoPlaybackMode = RDPVideoPlaybackMode.Off;
				return;
			}
			else if (line.StartsWith("videoplaybackmode:i:1"))
			{
				connection.RDP.VideoPlaybackMode = RDPVideoPlaybackMode.Default;
				return;
			}
			else if (line.StartsWith("connection type:i:0"))
			{
				connection.RDP.ConnectionType = RDPNetworkConnectionType.Automatic;
				return;
			}
			else if (line.StartsWith("connection type:i:1"))
			{
				connection.RDP.ConnectionType = RDPNetworkConnectionType.Modem;
				return;
			}
			else if (line.StartsWith("connection type:i:2"))
			{
				connection.RDP.ConnectionType = RDPNetworkConnectionType.LowSpeedBroadband;
				return;
			}
			else if (line.StartsWith("connection type:i:3"))
			{
				connection.RDP.ConnectionType = RDPNetworkConnectionType.Lan;
				return;
			}
			else if (line.StartsWith("connection type:i:4"))
			{
				connection.RDP.ConnectionType = RDPNetworkConnectionType.Broadband;
				return;
			}
			else if (line.StartsWith("connection type:i:5"))
			{
				connection.RDP.ConnectionType = RDPNetworkConnectionType.Wan;
				return;
			}
			else if (line.StartsWith("connection type:i:6"))
			{
				connection.RDP.ConnectionType = RDPNetworkConnectionType.Satellite;
				return;
			}
			else if (line.ToLower().StartsWith("loadbalanceinfo:s:cookie: mstshash="))
			{
				// If there is no '#', IndexOf gives -1 and Substring(0, -1) throws before anything
				// is set; the catch then leaves RDPType untouched. If there is a '#' but no '_',
				// the whole value is offered to TryParse, and RDPType is still set to Azure.
				try
				{
					string value = line.Substring("loadbalanceinfo:s:cookie: mstshash=".Length);
					int posit = value.IndexOf('#');
					string roleName = value.Substring(0, posit);
					connection.RDP.AzureRoleName = roleName;
					posit = value.LastIndexOf('_');
					int aid;

					if (int.TryParse(value.Substring(posit + 1, value.Length - posit - 1), out aid))
						connection.RDP.AzureInstanceID = aid;

					connection.RDP.RDPType = RDPType.AzureRemoteAccess;
				}
				catch
				{ }
				// Returns whether parsing succeeded or not, so the generic loadbalanceinfo branch
				// never receives these lines.
				return;
			}
			else if (line.ToLower().StartsWith("pcb:s:"))
			{
				connection.RDP.PreconnectionBlob = line.Substring("pcb:s:".Length);
				return;
			}
			else if (line.ToLower().StartsWith("remoteapplicationprogram:s:"))
			{
				// RemoteApp is turned on only for a non-empty program. An empty program is still
				// stored, and control leaves the method without a further match.
				connection.RDP.RemoteApplicationProgram = GetRemoteAppString(line, "remoteapplicationprogram");

				if (!string.IsNullOrEmpty(connection.RDP.RemoteApplicationProgram))
				{
					connection.RDP.RemoteApp = true;
					return;
				}
			}
			else if (line.ToLower().StartsWith("shell working directory:s:"))
			{
				// The remaining string, bool and int keys are read through GetRDPStringValue,
				// GetRDPBoolValue and GetRDPIntValue with the key name, not through fixed
				// substring offsets.
				connection.ShellWorkingDirectory = GetRDPStringValue(line, "shell working directory");
				return;
			}
			else if (line.ToLower().StartsWith("remoteapplicationcmdline:s:"))
			{
				connection.RDP.RemoteApplicationCmdLine = GetRDPStringValue(line, "remoteapplicationcmdline");
				return;
			}
			else if (line.ToLower().StartsWith("loadbalanceinfo:s:"))
			{
				connection.RDP.LoadBalanceInfo = GetRDPStringValue(line, "loadbalanceinfo");
				return;
			}
			else if (line.ToLower().StartsWith("workspace id:s:"))
			{
				connection.RDP.WorkspaceId = GetRDPStringValue(line, "workspace id");
				return;
			}
			else if (line.ToLower().StartsWith("alternate full address:s:"))
			{
				connection.RDP.AlternateFullAddress = GetRDPStringValue(line, "alternate full address");
				return;
			}
			else if (line.ToLower().StartsWith("use redirection server name:i:"))
			{
				connection.RDP.UseRedirectionServerName = GetRDPBoolValue(line, "use redirection server name");
				return;
			}
			else if (line.ToLower().StartsWith("userspecifiedservername:s:"))
			{
				connection.RDP.UserSpecifiedServerName = GetRDPStringValue(line, "UserSpecifiedServerName");
				return;
			}
			else if (line.ToLower().StartsWith("bandwidthautodetect:i:"))
			{
				connection.RDP.BandWidthAutoDetect = GetRDPBoolValue(line, "bandwidthautodetect");
				return;
			}
			else if (line.ToLower().StartsWith("alternate shell:s:"))
			{
				connection.AlternateShell = GetRDPStringValue(line, "alternate shell");
				return;
			}
			else if (line.ToLower().StartsWith("autoreconnect max retries:i:"))
			{
				connection.RDP.AutoReconnectionAttempts = GetRDPIntValue(line, "autoreconnect max retries");
				return;
			}
			else if (line.ToLower().StartsWith("rdgiskdcproxy:i:"))
			{
				connection.RDP.RDGIsKDCProxy = GetRDPBoolValue(line, "rdgiskdcproxy");
				return;
			}
			else if (line.ToLower().StartsWith("kdcproxyname:s:"))
			{
				connection.RDP.KDCProxyName = GetRDPStringValue(line, "kdcproxyname");
				return;
			}
			else if (line.ToLower().StartsWith("wvd endpoint pool:s:"))
			{
				connection.RDP.HostPoolId = GetRDPStringValue(line, "wvd endpoint pool");
				return;
			}
			else if (line.ToLower().StartsWith("resourceprovider:s:"))
			{
				connection.RDP.ResourceProvider = GetRDPStringValue(line, "resourceprovider");
				return;
			}
			else if (line.ToLower().StartsWith("diagnosticserviceurl:s:"))
			{
				connection.RDP.DiagnosticServiceUrl = GetRDPStringValue(line, "diagnosticserviceurl");
				return;
			}
			else if (line.ToLower().StartsWith("hubdiscoverygeourl:s:"))
			{
				connection.RDP.HubDiscoveryGeoUrl = GetRDPStringValue(line, "hubdiscoverygeourl");
				return;
			}
			else if (line.ToLower().StartsWith("armpath:s:"))
			{
				connection.RDP.HostPoolArmPath = GetRDPStringValue(line, "armpath");
				return;
			}
			else if (line.ToLower().StartsWith("geo:s:"))
			{
				connection.RDP.AzureGeography = GetRDPStringValue(line, "geo");
				return;
			}
		}

		/// <summary>
		/// Keeps only connections whose password the user can view and that the connection's engine
		/// lets them edit. Connections with AllowPasswordVariable set are swapped for the result of
		/// Clone before the flag is cleared. Returns null when nothing passes the filter; otherwise
		/// it converts the list against RepositoryManager.Repository.
		/// </summary>
		public static RDMVaultExport GetRDMExportStringForCurrentVault(IExportModeResult exportSelectMode, RepositoryEntity vault, RDMVaultExport[] rdmVaultExports, bool isLastVault, ConnectionEngine engine, SerializationFormat serializationFormat = SerializationFormat.None)
		{
            var connections = engine.Connections
                .Where(c => ActionManager.CanViewPassword(c, false) && EngineCurrencyManager.EngineOrDefault(c).Security.EnableEdit(c))
                .Select(c => c.AllowPasswordVariable ? c.Clone(true, true) : c).ToList();
            // Only items whose flag was true went through Clone, so for every other item this
            // assignment sets the value it already held.
            connections.ForEach(c => c.AllowPasswordVariable = false);

            // An empty result means nothing is exported, and callers must handle the null.
            if (connections.IsNullOrEmpty() || connections.Count == 0)
            {
                return null;
            }

            // Json gives RDX, JsonCompatibility gives RDMJson, and None or any other format gives
            // RDMX.
            var connectionLogger = LogConnectionExportedFormat.RDMX;
			if (serializationFormat == SerializationFormat.JsonCompatibility)
				connectionLogger = LogConnectionExportedFormat.RDMJson;
			else if (serializationFormat == SerializationFormat.Json)
				connectionLogger = LogConnectionExportedFormat.RDX;

			// The export is logged here with whether credentials are included and whether a master
			// key was given. The settings below carry LogExport = false.
			LogManager.LogExportAll(exportSelectMode.IncludeCredentials, !string.IsNullOrEmpty(exportSelectMode.MasterKey), connectionLogger, engine);

			// Shortcuts are kept and related entries are left out whatever the export mode holds;
			// the other options come from exportSelectMode.
			var settings = new ConnectionExportSettings()
			{
				ExcludeShortcuts = false,
				ExportSerializationFormat = serializationFormat,
				IncludeAttachments = exportSelectMode.IncludeAttachments,
				IncludeCredentials = exportSelectMode.IncludeCredentials,
				IncludeDocumentation = exportSelectMode.IncludeDocumentation,
				IncludeRelated = false,
				LogExport = false,
				MasterKey = exportSelectMode.MasterKey.ToSecureString(),
				RemoveAllGroups = exportSelectMode.RemoveAllFolders,
				Version = exportSelectMode.ExportFileVersion,
				RememberFavorites = exportSelectMode.IncludeFavorite
			};

			return ConvertToRDMVaultExport(RepositoryManager.Repository, connections.ToArray(), settings, engine, false);
		}

		/// <summary>
		/// Returns null for an empty name, a missing file, a null result from Unprotect, a
		/// deserialization error or a version above 2. This method shows an error message only for
		/// the last three failures other than the Unprotect case; the empty-name case shows none.
		/// </summary>
		public static RDMVaultExport[] DeserializeRDXFile(string fileName, string masterkey = null)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return null;
			}

            // The file name is parsed as a URI, and both the existence check and the read go
            // through ScopedStorageHelper.
            var uri = Android.Net.Uri.Parse(fileName);
            if(uri == null || !ScopedStorageHelper.FileExits(uri))
			{
                // The message names only the file part of the path.
                var onlyFileName = Path.GetFileName(fileName);
				UIManager.ShowErrorMessage(string.Format(MsgResources.TheFileXisEmptyOrInvalid, onlyFileName));
                return null;
            }
			var json = ScopedStorageHelper.ReadAllTextFromUri(uri);

			// The masterkey is passed on to Unprotect, and a null result stops the import here.
			json = Unprotect(json, masterkey);
			if (json == null)
			{
				return null;
			}

			RDMVaultExport[] vaults;
            try
			{
				// Any exception from deserialization is logged at debug level and reported with a
				// generic invalid-file message.
				vaults = (RDMVaultExport[])SerializationManager.LoadObjectFromString(json, typeof(RDMVaultExport[]), false, null);
			}
			catch (Exception error)
			{
				LogManager.LogDebug(error);
				UIManager.ShowErrorMessage(MsgResources.UnableToImportTheDataPleaseMakeSureTheFileIsAValidRDXFile);
				return null;
			}

			// Only the first vault's export version is checked. A null or empty array skips the
			// check and is returned as it is.
			if (vaults != null && vaults.Length != 0 && vaults[0].RDMExport.Version > 2)
			{
				UIManager.ShowErrorMessage(MsgResources.UnableToImportTheDataMoreRecentVersionOfRDM);
				return null;
			}

			return vaults;
		}

		/// <summary>
		/// The IP is compared first and the computer name second. Because these are else-if
		/// branches, each connection is added at most once even when both match. A null or empty
		/// argument is not compared, so two empty arguments give an empty array.
		/// </summary>
		public static Connection[] ExistConnectionList(string computer, string ip)
		{
			List<Connection> ConnectionList = new List<Connection>();

			foreach (Connection connection in ConnectionManager.Connections)
			{
				string host = connection.Host;

				// The comparison ignores case, so a host written in a different case still
				// matches.
				if (!string.IsNullOrEmpty(ip) && host.AreCaseInsensitiveEquals(ip))
				{
					ConnectionList.Add(connection);
				}
				else if (!string.IsNullOrEmpty(computer) && host.AreCaseInsensitiveEquals(computer))
				{
					ConnectionList.Add(connection);
				}
			}

			return ConnectionList.ToArray();
		}
	}
}
