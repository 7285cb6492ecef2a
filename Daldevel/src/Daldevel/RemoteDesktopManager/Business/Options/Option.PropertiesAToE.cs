/*
 * Holds the application's user settings from AddAttachmentWithPrompt through
 * EnableAntiMalwareScanning, as one part of the partial Option class. Most members are
 * auto-properties tagged with DefaultValue, which XmlSerializer and ComponentModel read to tell a
 * default from a value the user changed. The collection settings keep their data in backing fields
 * of the class. Each is exposed through an array or list property whose setter replaces the stored
 * contents, so loading a serialized Option refills the same list objects. A few getters substitute
 * a fallback value or forward to another property, so what is read back can differ from what was
 * assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
	public partial class Option : IOption, IAppConfigOptions
	{
		/// <summary>
		/// DefaultValue only records the default for serializers and designers and does not assign
		/// anything, so each auto-property starts at its type's zero value unless it is set
		/// elsewhere. XmlSerializer skips writing a member whose current value equals the
		/// attribute's value, so only changed settings appear in the saved XML.
		/// </summary>
		[DefaultValue(false)]
		public bool AddAttachmentWithPrompt
		{
			get;
			set;
		}

		/// <summary>
		/// Has no DefaultValue, so XmlSerializer writes it whenever the backing list has entries
		/// and reads it back through the setter.
		/// </summary>
		public OptionGlobalAddOnSettings[] AddOnGlobalSettings
		{
			get
			{
				// Returns a new array on every read, so changing an element of the returned array
				// does not change the stored settings; to change them, assign a whole array.
				return this.addOnGlobalSettings.ToArray();
			}
			set
			{
				// Clearing before the emptiness check means that assigning null or an empty array
				// leaves the backing list empty rather than keeping the previous entries.
				this.addOnGlobalSettings.Clear();
				if (!Utils.ArrayUtils.IsNullOrEmpty(value))
				{
					this.addOnGlobalSettings.AddRange(value);
				}
			}
		}

		[DefaultValue(false)]
		public bool AdvancedUIMode
		{
			get;
			set;
		}

		[DefaultValue(15)]
		public int AgentConnectionTimeOut
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool AllowEmptyRDPPassword
		{
			get;
			set;
		}

		/// <summary>
		/// XmlAttribute makes the serializer write this flag as an attribute of the Option element
		/// instead of as a child element.
		/// </summary>
		[DefaultValue(false)]
		[XmlAttribute]
		public bool AllowMultiInstance
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AllowMultipleConnectionPerSession
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AllowNonUpgradedDataSource
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AllowSpecialOpenInDashboard
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AllowSwitchDisplayOpenInDashboard
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AllowTreeViewcolumnSorting
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AlwaysOnTop
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AlwaysRestoreWhenOpeningExternal
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AlwaysRetrieveNewRegistration
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AlwaysShowGoOfflineButton
		{
			get;
			set;
		}

		[DefaultValue(ConnectionDisplayMode.External)]
		public ConnectionDisplayMode AMTDisplayMode
		{
			get;
			set;
		}

		[DefaultValue(ConnectionDisplayMode.External)]
		public ConnectionDisplayMode AMTKVMDisplayMode
		{
			get;
			set;
		}

		[DefaultValue(IntelAMTKVMRedirectionType.RedirectionPort)]
		public IntelAMTKVMRedirectionType AMTKVMRedirectionType
		{
			get;
			set;
		}

		[DefaultValue(VNCType.UltraVNC)]
		public VNCType AMTKVMVNCType
		{
			get;
			set;
		}

		[DefaultValue(IntelAMTAuthMethodType.Digest)]
		public IntelAMTAuthMethodType AMTWebAuthMethodType
		{
			get;
			set;
		}

		[DefaultValue(IntelAMTWebSecurityType.Https)]
		public IntelAMTWebSecurityType AMTWebSecurityType
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool AppActivateAutoFocus
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string ApplicationLogPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string ApplicationNameOverride
		{
			get;
			set;
		}

		/// <summary>
		/// The cast is needed because a bare null literal would match several DefaultValueAttribute
		/// constructor overloads. XmlIgnore keeps the SecureString out of the serialized XML, so
		/// this value lives only in memory for the current instance.
		/// </summary>
		[DefaultValue((string)null)]
		[XmlIgnore]
		public SecureString ApplicationPassword
		{
			get;
			set;
		}

		/// <summary>
		/// default(T) on an enum is its zero value, so the recorded default is whichever member
		/// equals 0; the same holds for every default(...) attribute below.
		/// </summary>
		[DefaultValue(default(RDPAudioQualityMode))]
		public RDPAudioQualityMode AudioQualityMode
		{
			get;
			set;
		}

		/// <summary>
		/// Stored independently of ApplicationPassword and serialized as a plain bool; nothing in
		/// this property ties it to whether that password is set.
		/// </summary>
		[DefaultValue(false)]
		public bool ApplicationPasswordEncrypt
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool AutoCloseTabOnDisconnect
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool AutoFocusDashboard
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool AutoFocusItemOnTabSelect
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool AutoFocusTabOnItemSelect
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoHideWithMouseHover
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string AutoHotKeyInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string AutoIt3InstallationPath
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoLockOnIdle
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoLockOnMinimize
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoLockOnStandby
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoLockOnWindowsLock
		{
			get;
			set;
		}

		/// <summary>
		/// The setter stores whatever it is given, but the getter never returns less than 1.
		/// Assigning 0 reads back as 5, and 3 reads back as 3.
		/// </summary>
		[DefaultValue(5)]
		public int AutoLockTimeOut
		{
			get
			{
				if (this.autoLockTimeOut >= 1)
				{
					return this.autoLockTimeOut;
				}
				else
				{
					// Because a stored 0 or negative value reads as 5, which equals the
					// DefaultValue, XmlSerializer omits it, so such a value round-trips to the
					// fallback.
					return 5;
				}
			}
			set
			{
				this.autoLockTimeOut = value;
			}
		}

		[DefaultValue(false)]
		public bool AutomaticallyOpenFileLocationAfterSessionRecording
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoRefreshAwsVirtualMachines
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoRefreshHyperVVirtualMachines
		{
			get;
			set;
		}

		[DefaultValue(60)]
		public int AutoRefreshStateInterval
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoRefreshTerminalSessions
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoRefreshTodo
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoRefreshVMwareHostSystem
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoRefreshXenServerVirtualMachines
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoRegisterSSHFingerprint
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool AutoSelectQuickConnectText
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string AutoUpdateSuffix
		{
			get;
			set;
		}

		[DefaultValue(1)]
		public int BatchOpenWaitInterval
		{
			get;
			set;
		}

		[DefaultValue(EventMessagePromptMode.Prompt)]
		public EventMessagePromptMode BeforeConnectionEventMessagePromptMode
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool BroadcastCopyMessage
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool CapitalizeRibbonTitles
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool CaseSensitiveFilter
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool CheckCheckedOutConnectionOnClose
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool CheckForServerAvailability
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool CheckForServerAvailabilityForceAutomaticRefresh
		{
			get;
			set;
		}

		[DefaultValue(10)]
		public int CheckForServerAvailabilityRefreshTimer
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool CheckForUpdateAtStartup
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool CheckForUpdateIncludeBeta
		{
			get;
			set;
		}

		[DefaultValue(default(AutoUpdateType))]
		public AutoUpdateType CheckForUpdateType
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string CheckForUpdateVersionToSkip
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool CheckOpenedConnectionOnClose
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string ChocolateyInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string CiscoVPNClientInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string CitrixInstallationPath
		{
			get;
			set;
		}

		[DefaultValue(10)]
		public int ClearClipboardDelay
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool ClearFilterOnOpenConnection
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool ClearFilterWhenOpeningPrivateVault
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool ClearQuickConnectOnExit
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool ClearRDPPasswordOnDisconnect
		{
			get;
			set;
		}

		[DefaultValue(ClipboardCopyMethod.Secure)]
		public ClipboardCopyMethod ClipboardCopy
		{
			get;
			set;
		}

		[DefaultValue(100)]
		public int ClipboardSecureCopyDelay
		{
			get;
			set;
		}

		[DefaultValue(CloseAllConnectionAction.Prompt)]
		public CloseAllConnectionAction CloseAllConnectionAction
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool CollapseOnClearFilter
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool CollapseOnClose
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool CollapseOnOpenEmbedded
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool CollapseRoot
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool CollapseSubConnectionsOnFilter
		{
			get;
			set;
		}

		[DefaultValue(850)]
		public int CommandLineCodePage
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool CompatibleConsoleMode
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool ConfirmExit
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool ConfirmOnDragAndDropMove
		{
			get;
			set;
		}

		[DefaultValue(default(ConnectionDetailMode))]
		public ConnectionDetailMode ConnectionDetailMode
		{
			get;
			set;
		}

		/// <summary>
		/// Works like AddOnGlobalSettings: the getter returns a copy and the setter replaces the
		/// contents. Here only null is tested, because an empty array simply adds nothing after the
		/// clear.
		/// </summary>
		public string[] ConnectionStatusReportSelectedStatusIDs
		{
			get
			{
				return this.connectionStatusReportSelectedStatusIDs.ToArray();
			}
			set
			{
				this.connectionStatusReportSelectedStatusIDs.Clear();
				if (value == null)
				{
					return;
				}
				this.connectionStatusReportSelectedStatusIDs.AddRange(value);
			}
		}

		[DefaultValue(0)]
		public int ConnectWhenAvailableSeconds
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool ContextMenuIncludeFavorite
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool ContextMenuIncludeImportExport
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool ContextMenuIncludePlayList
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool ContextMenuIncludeProperties
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool ContextMenuIncludeTreeView
		{
			get;
			set;
		}

		/// <summary>
		/// Has no DefaultValue, so XmlSerializer writes it whenever it is non-null; the same
		/// applies to CreationDate, CyberArkExcludedSafes and DefaultProxy.
		/// </summary>
		public ConnectionCopyParameters CopyOptionParameters
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool CopyOptionResolveVariables
		{
			get;
			set;
		}

		/// <summary>
		/// As a DateTime value type with no DefaultValue, it is always written during
		/// serialization, even when it holds DateTime.MinValue.
		/// </summary>
		public DateTime CreationDate
		{
			get;
			set;
		}

		[DefaultValue(CredentialCopyOptionMode.Password)]
		public CredentialCopyOptionMode CredentialCopyOption
		{
			get;
			set;
		}

		[DefaultValue("en-US")]
		public string CurrentLanguage
		{
			get;
			set;
		}

		/// <summary>
		/// This is the form that gets serialized; CustomInstallationPathList below is XmlIgnore.
		/// The setter filters entries as it copies them in: given two entries where one has an
		/// empty Path, the list ends up with one.
		/// </summary>
		public CustomInstallationPath[] CustomInstallationPathArray
		{
			get
			{
				return this.customInstallationPathList.ToArray();
			}
			set
			{
				this.customInstallationPathList.Clear();
				if (value == null)
				{
					return;
				}
				CustomInstallationPath[] customInstallationPathArray = value;
				for (int i = 0; i < customInstallationPathArray.Length; i++)
				{
					CustomInstallationPath customInstallationPath = customInstallationPathArray[i];
					// Entries with a null or empty Path are dropped, so after a load through this
					// setter every stored entry has a non-empty Path.
					if (string.IsNullOrEmpty(customInstallationPath.Path))
					{
						continue;
					}
					this.customInstallationPathList.Add(customInstallationPath);
				}
			}
		}

		/// <summary>
		/// Returns the live backing list, so callers can add or remove entries directly. Entries
		/// added here skip the empty-Path filter that the array setter applies, and they are
		/// serialized through CustomInstallationPathArray.
		/// </summary>
		[XmlIgnore]
		public List<CustomInstallationPath> CustomInstallationPathList
		{
			get
			{
				return this.customInstallationPathList;
			}
		}

		/// <summary>
		/// The getter never returns null or empty: an unset or empty value is replaced by the
		/// pattern for one or more digits at the end of the string. Because of that, the value
		/// never equals the DefaultValue of "", and XmlSerializer always writes this element.
		/// </summary>
		[DefaultValue("")]
		public string CustomRegex
		{
			get
			{
				if (string.IsNullOrEmpty(this.customRegex))
				{
					// The fallback is written back into the field, so after the first read the
					// field itself holds the pattern rather than only the returned value.
					this.customRegex = "\\d+$";
				}
				return this.customRegex;
			}
			set
			{
				this.customRegex = value;
			}
		}

		[DefaultValue(default(CustomRegexMode))]
		public CustomRegexMode CustomRegexMode
		{
			get;
			set;
		}

		/// <summary>
		/// Read-only and XmlIgnore, so XmlSerializer neither writes nor replaces this list. Callers
		/// change the shared SortableBindingList instance in place.
		/// </summary>
		[XmlIgnore]
		public SortableBindingList<ApplicationToolCustom> CustomToolList
		{
			get
			{
				return this.customToolList;
			}
		}

		/// <summary>
		/// A plain auto-property array with no copying, so the caller's array is stored as it is
		/// and a later change to it shows through this setting.
		/// </summary>
		public string[] CyberArkExcludedSafes
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string DamewareInstallationPath
		{
			get;
			set;
		}

		[DefaultValue(DataSourceLocation.Local)]
		public DataSourceLocation DataSourceLocation
		{
			get;
			set;
		}

		[DefaultValue(0)]
		public int DebugLevel
		{
			get;
			set;
		}

		[DefaultValue(AmazonRegionEndpoint.USEast1)]
		public AmazonRegionEndpoint DefaultAWSConsoleRegion
		{
			get;
			set;
		}

		[DefaultValue("localhost")]
		public string DefaultCertificateCommonName
		{
			get;
			set;
		}

		[DefaultValue(CertificateKeySize.Key2048)]
		public CertificateKeySize DefaultCertificateKeySize
		{
			get;
			set;
		}

		[DefaultValue(DefaultBoolean.True)]
		public DefaultBoolean DefaultConnectionTabVisibility
		{
			get;
			set;
		}

		[DefaultValue(default(DefaultEntryAction))]
		public DefaultEntryAction DefaultContactAction
		{
			get;
			set;
		}

		[DefaultValue(default(DefaultEntryAction))]
		public DefaultEntryAction DefaultCredentialEntryAction
		{
			get;
			set;
		}

		[DefaultValue(default(DefaultEntryAction))]
		public DefaultEntryAction DefaultDataEntryAction
		{
			get;
			set;
		}

		[DefaultValue(ConnectionDisplayMode.Undocked)]
		public ConnectionDisplayMode DefaultDataEntryDisplayMode
		{
			get;
			set;
		}

		[DefaultValue(default(DefaultEntryAction))]
		public DefaultEntryAction DefaultDocumentAction
		{
			get;
			set;
		}

		[DefaultValue(default(DisplayMonitor))]
		public DisplayMonitor DefaultDisplayMonitor
		{
			get;
			set;
		}

		[DefaultValue(default(FtpApplication))]
		public FtpApplication DefaultFtpApplication
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string DefaultImagePath
		{
			get;
			set;
		}

		[DefaultValue(default(WebBrowserApplication))]
		public WebBrowserApplication DefaultLogMeInApplication
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string DefaultMailToBody
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string DefaultMailToSubject
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string DefaultMD5Hash
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool DefaultOpenEmbedded
		{
			get;
			set;
		}

		[DefaultValue(default(DefaultEntryAction))]
		public DefaultEntryAction DefaultMacroAction
		{
			get;
			set;
		}

		[DefaultValue(default(DefaultBoolean))]
		public DefaultBoolean DefaultPinEmbeddedMode
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string DefaultPlayList
		{
			get;
			set;
		}

		/// <summary>
		/// Holds a ProxySettings reference with no DefaultValue; it is serialized when non-null and
		/// shared with whoever assigned it.
		/// </summary>
		public ProxySettings DefaultProxy
		{
			get;
			set;
		}

		[DefaultValue(default(PuttyApplication))]
		public PuttyApplication DefaultPuttyApplication
		{
			get;
			set;
		}

		[DefaultValue(default(RDPClientSpec))]
		public RDPClientSpec DefaultRDPClientSpec
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string DefaultSaveAsDocumentPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string DefaultScreenShotFolder
		{
			get;
			set;
		}

		[DefaultValue(default(DefaultEntryAction))]
		public DefaultEntryAction DefaultSessionAction
		{
			get;
			set;
		}

		[DefaultValue(default(RibbonTabType))]
		public RibbonTabType DefaultTabSelectedOnConnection
		{
			get;
			set;
		}

		[DefaultValue(default(RibbonTabType))]
		public RibbonTabType DefaultTabSelectedOnItemSelect
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string DefaultTemplatePath
		{
			get;
			set;
		}

		[DefaultValue(default(VaultRootLabel))]
		public VaultRootLabel DefaultVaultRootLabel
		{
			get;
			set;
		}

		[DefaultValue(default(VNCType))]
		public VNCType DefaultVNCApplication
		{
			get;
			set;
		}

		[DefaultValue(VNCSelectDisplayMode.AllMonitors)]
		public VNCSelectDisplayMode DefaultVNCSelectDisplayMode
		{
			get;
			set;
		}

		[DefaultValue(default(DefaultEntryAction))]
		public DefaultEntryAction DefaultVPNAction
		{
			get;
			set;
		}

		[DefaultValue(default(WebBrowserApplication))]
		public WebBrowserApplication DefaultWebBrowserApplication
		{
			get;
			set;
		}

		/// <summary>
		/// XmlSerializer can fill a read/write List property by taking the list from the getter and
		/// adding items to it. The getter hands out the live backing list, so callers also change
		/// it in place.
		/// </summary>
		public List<string> DeleteOnStartUp
		{
			get
			{
				return this.deleteOnStartUp;
			}
			set
			{
				// Clearing and refilling keeps the same list instance, so code already holding the
				// list from the getter sees the new contents rather than an old copy.
				this.deleteOnStartUp.Clear();
				this.deleteOnStartUp.AddRange(value);
			}
		}

		[DefaultValue(300)]
		public int DetailsRefreshDelay
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string DaldevelAccountUsername
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableAllEvents
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableAllGravatar
		{
			get;
			set;
		}

		/// <summary>
		/// Has no storage of its own: it reads and writes NoInternetConnection, so setting either
		/// property changes the other.
		/// </summary>
		[DefaultValue(false)]
		public bool DisableAnalytics
		{
			get
			{
				// DefaultValue(false) applies to this name only; the value it compares against is
				// whatever NoInternetConnection currently holds.
				return this.NoInternetConnection;
			}
			set
			{
				this.NoInternetConnection = value;
			}
		}

		[DefaultValue(false)]
		public bool DisableAutoFocusRDMAfterLogin
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableAutoUpdate
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableBackgroundRefresh
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableCustomImages
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableDragAndDrop
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool EmbedDatasourceWebInterface
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableEmbedded32ShellExecute
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableEmbeddedRDPErrorMessage
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableEscapeCloseHotKey
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableExecuteTypingMacroBalloon
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableHDPIScaling
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableHttpLinker
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableHttpLinkerPrivateVault
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableLicensesWarnings
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableLockFileMenu
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableLockRibbonQuickToolBar
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableLogoffConfirmationMessage
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableMultiThreadLoading
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableOfflineMultiThread
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableOpenOnEnterKey
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisablePwnedCheck
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableRDPLocalDevices
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableRDPVirtualChannel
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableRDPWinposstr
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableResilientDatabaseConnectionHandling
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableRibbonQuickToolBar
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableSendingAnalytics
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableSmartAutoExpandFilter
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableStackTrace
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableTimedCaches
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DisableTreeListHorizontalScrollBar
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool DisableUserGravatar
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DontExpandFoldersInPromptForCredentials
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DontShowSubscriptionExpired
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool DontShowVaultContentTypeSelection
		{
			get;
			set;
		}

		[DefaultValue(default(DoubleClickOnTabAction))]
		public DoubleClickOnTabAction DoubleClickOnTabAction
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string DownloadRecordingPath
		{
			get;
			set;
		}

		[DefaultValue(default(DuoCapability))]
		public DuoCapability DuoAutoCapability
		{
			get;
			set;
		}

		/// <summary>
		/// A plain wrapper around the duplicateEntryReportConfiguration field with no DefaultValue,
		/// so a non-null configuration is always serialized and the stored reference is returned as
		/// it is.
		/// </summary>
		public DuplicateEntryReportConfiguration DuplicateEntryReportConfiguration
		{
			get
			{
				return this.duplicateEntryReportConfiguration;
			}
			set
			{
				this.duplicateEntryReportConfiguration = value;
			}
		}

		/// <summary>
		/// The default strings here and on DuplicateEntrySuffix start with a space, and
		/// XmlSerializer compares them exactly, so a value that differs only in spacing is treated
		/// as changed and written.
		/// </summary>
		[DefaultValue(" - 000")]
		public string DuplicateEntryStartAtFormat
		{
			get;
			set;
		}

		[DefaultValue(" - Copy")]
		public string DuplicateEntrySuffix
		{
			get;
			set;
		}

		[DefaultValue(default(DuplicateEntrySuffixMethod))]
		public DuplicateEntrySuffixMethod DuplicateEntrySuffixMethod
		{
			get;
			set;
		}

		/// <summary>
		/// The .NET property name carries a Legacy suffix, but XmlArray keeps the element name
		/// DwlKeyArray, so existing saved files still load into it.
		/// </summary>
		[XmlArray("DwlKeyArray")]
		public string[] DwlKeyArrayLegacy
		{
			get
			{
				return this.dwlKeys.ToArray();
			}
			set
			{
				// As in the other array setters, the old keys are cleared first, so assigning null
				// leaves no keys and assigning an array replaces the previous ones instead of
				// appending.
				this.dwlKeys.Clear();
				if (value == null)
				{
					return;
				}
				this.dwlKeys.AddRange(value);
			}
		}

		[DefaultValue(1200)]
		public int EmbeddedDelay
		{
			get;
			set;
		}

		[DefaultValue(310)]
		public int EmbeddedSplitterDistance
		{
			get;
			set;
		}

		/// <summary>
		/// As with the other default(...) attributes, the recorded default is the enum's zero
		/// member, and only a different member is written to the XML.
		/// </summary>
		[DefaultValue(default(EmptyUserVaultSearchPromptForCredentials))]
		public EmptyUserVaultSearchPromptForCredentials EmptyUserVaultSearchPromptForCredentials
		{
			get;
			set;
		}

		[DefaultValue(default(EnableMalwareScanning))]
		public EnableMalwareScanning EnableAntiMalwareScanning
		{
			get;
			set;
		}
	}
}
