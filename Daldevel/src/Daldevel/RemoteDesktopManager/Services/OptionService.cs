/*
 * Presents application settings through IOptionService by reading and writing the static
 * OptionManager, so each setter changes the shared option objects directly. Most members map to
 * OptionManager.Options, a few go to OptionExtension, and four properties hand out whole option
 * objects. Several properties return fixed constants with no stored setting behind them.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class OptionService : IOptionService
	{
		/// <summary>
		/// Fixed at true; no stored option is read, so changing settings never affects this value,
		/// and the same holds for VNCUseOpenGL.
		/// </summary>
		public bool ARDUseOpenGL => true;
		public bool CheckForUpdateIncludeBeta => OptionManager.Options.CheckForUpdateIncludeBeta;
		public AutoUpdateType CheckForUpdateType => OptionManager.Options.CheckForUpdateType;
		public int CommandLineCodePage => OptionManager.Options.CommandLineCodePage;

		public string[] ConnectionStatusReportSelectedStatusIDs
		{
			get
			{
				return OptionManager.Options.ConnectionStatusReportSelectedStatusIDs;
			}
			set
			{
				OptionManager.Options.ConnectionStatusReportSelectedStatusIDs = value;
			}
		}

		public ConnectionCopyParameters CopyOptionParameters
		{
			get => OptionManager.Options.CopyOptionParameters;
			set => OptionManager.Options.CopyOptionParameters = value;
		}

		public bool CopyOptionResolveVariables
		{
			get => OptionManager.Options.CopyOptionResolveVariables;
			set => OptionManager.Options.CopyOptionResolveVariables = value;
		}

		public FtpApplication DefaultFtpApplication => OptionManager.Options.DefaultFtpApplication;

		public WebBrowserApplication DefaultLogMeInApplication => OptionManager.Options.DefaultLogMeInApplication;

		public bool DefaultOpenEmbedded => OptionManager.Options.DefaultOpenEmbedded;

		public VNCType DefaultVNCApplication => OptionManager.Options.DefaultVNCApplication;
		public VNCSelectDisplayMode DefaultVNCSelectDisplayMode => OptionManager.Options.DefaultVNCSelectDisplayMode;
		public WebBrowserApplication DefaultWebBrowserApplication => OptionManager.Options.DefaultWebBrowserApplication;
		/// <summary>
		/// Constant true with no backing option.
		/// </summary>
		public bool DisableAppleScript => true;
		public bool DisableExecuteTypingMacroBalloon => OptionManager.Options.DisableExecuteTypingMacroBalloon;
		/// <summary>
		/// Constant false with no backing option, as is DisableRibbonMac.
		/// </summary>
		public bool DisableFooterMac => false;

		public bool DisableMultiThreadLoading
		{
			get => OptionManager.Options.DisableMultiThreadLoading;
			set => OptionManager.Options.DisableMultiThreadLoading = value;
		}
		public bool DisableRibbonMac => false;
		public DuoCapability DuoAutoCapability
		{
			get => OptionManager.Options.DuoAutoCapability;
			set => OptionManager.Options.DuoAutoCapability = value;
		}
		public FreeRDPCodecLevel FreeRDPCodecLevel => OptionManager.Options.FreeRDPCodecLevel;
		public FreeRDPGatewayTransport FreeRDPGatewayTransport => OptionManager.Options.FreeRDPGatewayTransport;

		public string GoogleAuthenticatorAccountNameOverride => OptionManager.Options.GoogleAuthenticatorAccountNameOverride;
		/// <summary>
		/// Taken from OptionExtension rather than Options, unlike the neighbouring properties.
		/// </summary>
		public string HttpBrowserLinkerApplicationKey => OptionManager.OptionExtension.HttpBrowserLinkerApplicationKey;
		public int KeePassDelay => OptionManager.Options.KeePassDelay;
		public int LogMeInProcessTime => OptionManager.Options.LogMeInProcessTime;
		public int MRUPasswordPatternMaxItem => OptionManager.Options.MRUPasswordPatternMaxItem;
		public int NotificationExpiringDays
		{
			get => OptionManager.Options.NotificationExpiringDays;
			set => OptionManager.Options.NotificationExpiringDays = value;
		}
		public int NotificationExpiringPassportDays
		{
			get => OptionManager.Options.NotificationExpiringPassportDays;
			set => OptionManager.Options.NotificationExpiringPassportDays = value;
		}
		public int NotificationExpiringSoftwareRenewalDays
		{
			get => OptionManager.Options.NotificationExpiringSoftwareRenewalDays;
			set => OptionManager.Options.NotificationExpiringSoftwareRenewalDays = value;
		}
		public int NotificationExpiringWarrantyDays
		{
			get => OptionManager.Options.NotificationExpiringWarrantyDays;
			set => OptionManager.Options.NotificationExpiringWarrantyDays = value;
		}
		public OfflineSecurity OfflineSecurity => OptionManager.Options.OfflineSecurity;
		public OptionEncryption OptionEncryption => OptionManager.OptionEncryption;
		public OptionExtension OptionExtension => OptionManager.OptionExtension;
		/// <summary>
		/// Returns the live options object, so changes made through it affect the same values the
		/// properties here read.
		/// </summary>
		public IOption Options => OptionManager.Options;
		public OptionSensitive OptionSensitive => OptionManager.OptionSensitive;
		/// <summary>
		/// Writable, so callers can set the loaded flag directly without calling LoadOptions.
		/// </summary>
		public bool OptionsLoaded
		{
			get => OptionManager.OptionsLoaded;
			set => OptionManager.OptionsLoaded = value;
		}
		public PingConnectionMethod PingConnectionMethod
		{
			get => OptionManager.Options.PingConnectionMethod;
			set => OptionManager.Options.PingConnectionMethod = value;
		}
		public int PingTimeout
		{
			get => OptionManager.Options.PingTimeout;
			set => OptionManager.Options.PingTimeout = value;
		}
		/// <summary>
		/// Maps to the field SelectHostByOptionMac of OptionExtension, so the property name differs
		/// from the stored field name.
		/// </summary>
		public HostValue SelectHostByOption
		{
			get => OptionManager.OptionExtension.SelectHostByOptionMac;
			set => OptionManager.OptionExtension.SelectHostByOptionMac = value;
		}
		public string ServiceName => "OptionService";
		public bool VNCUseOpenGL => true;

		public void AddBeforeSaveAllOptionExtension(System.EventHandler beforeSaveAllOptionExtension)
		{ }

		public void BackupCurrentOptionFileName() => OptionManager.BackupCurrentOptionFileName();
		public void ClearLocalLicenseToken() => OptionManager.ClearLocalLicenseToken();
		/// <summary>
		/// Delegated to the current Options object itself rather than to a method of OptionManager.
		/// </summary>
		public bool IsDebugLevel(DebugLevel level) => OptionManager.Options.IsDebugLevel(level);
		public void LoadDefaultOption() => OptionManager.LoadDefaultOption();
		public void LoadOptions() => OptionManager.LoadOptions();
		/// <summary>
		/// Options, encryption, extension and sensitive settings are each saved through their own
		/// method in this class; forceSave defaults to false.
		/// </summary>
		public void SaveOptions(bool forceSave = false) => OptionManager.SaveOptions(forceSave);
		public void SaveOptionsEncryption() => OptionManager.SaveOptionsEncryption();
		public void SaveOptionExtension() => OptionManager.SaveOptionExtension();
		public void SaveOptionsSensitive() => OptionManager.SaveOptionsSensitive();

		public void SetDataSourceToDefault(System.Guid datasourceID) => OptionManager.SetDataSourceToDefault(datasourceID);
	}
}
