/*
 * Supplies the Android client's identity, file names, web addresses and images to code that works
 * through IApplicationDescriptor. Subclasses provide the core values, such as ApplicationName,
 * ApplicationTag and OptionBaseFileName. Many properties here build their strings from those
 * values on every read, so an override of a core value changes every name built from it. For
 * example, an OptionBaseFileName of "RemoteDesktopManager" gives "RemoteDesktopManager.cfg",
 * "RemoteDesktopManager.enc" and "RemoteDesktopManager.lyt".
 */
using Android.App;
using Android.Content.PM;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using static Daldevel.RemoteDesktopManager.Business.ProductLicense;

namespace Daldevel.RemoteDesktopManager
{
  public abstract class ApplicationDescriptor : IApplicationDescriptor
  {
    #region Constant

    /// <summary>
    /// Serves as the only entry of DefaultFilter and also as the default TrackingCode.
    /// </summary>
    private const string RDM_FILTER = "rdm";
    private const string DEFAULT_EXTENSION = ".rdm";

    #endregion

    #region Properties

    public Image ApplicationLarge => ImageResources.GetSvgLargeImage(SvgNames.ApplicationRDM, ImagePaletteType.Rdm);

    public Image ApplicationSmall => ImageResources.GetSvgSmallImage(SvgNames.ApplicationRDM, ImagePaletteType.Rdm);

    public abstract Image ApplicationIcon { get; }

    public abstract string ApplicationName { get; }

    public abstract string ApplicationTag { get; }

    public abstract ApplicationType ApplicationType { get; }

    /// <summary>
    /// Unless it is overridden, the tray icon is the same image as ApplicationIcon.
    /// </summary>
    public virtual Image ApplicationTrayIcon => ApplicationIcon;

    public abstract string ChangeHistoryUpdateBetaUrl { get; }

    public abstract string ChangeHistoryUpdateUrl { get; }

    public abstract ApplicationSource ClientApplication { get; }

    public ApplicationPlatform ClientPlatform => ApplicationPlatform.Android;

    public abstract string ExecutableName { get; }


    public virtual Image DashboardApplicationLarge => ApplicationLarge;

    public virtual string[] DefaultFilter => new string[] { RDM_FILTER };

    public virtual int HttpBrowserLinkerPort => 19443;

    public virtual string[] ImportFilter => System.Array.Empty<string>();

    public abstract string LocalApplicationSubDirectory { get; }

    public string OptionLayoutFileName => OptionBaseFileName + ".lyt";
    public abstract string OptionBaseFileName { get; }

    /// <summary>
    /// Reads the package name from the Android application context on each access, so that context
    /// must already exist when this is read.
    /// </summary>
    public string PackageName => global::Android.App.Application.Context.ApplicationInfo.PackageName;

    public abstract ProductNames Product { get; }

    public virtual string TrackingWebSite => "vendor.example";

    /// <summary>
    /// Puts "Beta" directly after the base name, so "RemoteDesktopManager" gives the feed file
    /// "RemoteDesktopManagerBeta.xml".
    /// </summary>
    public string UpdateFeedBetaUrl => $"http://download.vendor.example/Android/{OptionBaseFileName + "Beta"}.xml";

    public string UpdateFeedUrl => $"http://download.vendor.example/Android/{OptionBaseFileName}.xml";

    #endregion

    #region IApplicationDescriptor Properties


    /// <summary>
    /// Removes spaces only, so "Remote Desktop Manager" becomes "RemoteDesktopManager", while tabs
    /// and other characters stay.
    /// </summary>
    public string ApplicationNameNoSpace => ApplicationName.Replace(" ", string.Empty);

    public virtual string DefaultExtension => DEFAULT_EXTENSION;

    public string DefaultLayoutFileName => OptionBaseFileName + "Layout" + SystemManager.AssemblyVersion.Replace(".", string.Empty) + ".lyt";

    public virtual string LicenseProductName => "Rem: Remote Desktop Manager";
    public virtual string LicenseProductVersion => "5.0";

    public virtual string ManifestEnterpriseImage => string.Empty;
    public string OptionEncryptionFileName => OptionBaseFileName + ".enc";

    public string OptionExtensionFileName => OptionBaseFileName + ".ext";

    public string OptionFileName => OptionBaseFileName + ".cfg";

    public string OptionQuickToolbarFileName => OptionBaseFileName + ".qtb";

    public string OptionSensitiveFileName => OptionBaseFileName + ".stv";

    public virtual string RegisterFreeHelpUrl => string.Empty;
    public virtual string RegistryApplicationPath => null;
    public virtual string RegistryPolicyPath => null;

    public string Tag => ApplicationTag;
    public virtual string TrackingCode => RDM_FILTER;

    /// <summary>
    /// These are format strings with a {0} placeholder, prefixed by the tag; with tag "RDM",
    /// string.Format(UpdateProgramExe, "X") gives "RDMX.Exe=".
    /// </summary>
    public string UpdateProgramExe => ApplicationTag + "{0}.Exe=";
    public string UpdateProgramUrl => ApplicationTag + "{0}.Url=";

    public string UpdateProgramVersion => ApplicationTag + "{0}.Version=";
    public virtual string WebSiteBuy => UrlConsts.DALDEVEL_STORE;

    public virtual string WebSiteChangeHistory => null;

    public virtual string WebSiteDownload => @"https://www.vendor.example/remote-desktop-manager/home/download";

    public virtual string WebSiteDownloadFree => @"https://api.vendor.example/Redirection/924af28f-0e2d-41b1-b1f5-66772c40cc0c";

    public virtual string WebSiteForum => @"https://forum.vendor.example";

    public virtual string WebSiteHelp => @"https://api.vendor.example/redirection/2443420c-1b4b-4653-abd3-77595a755bc9";

    public virtual string WebSiteHome => @"https://www.vendor.example/remote-desktop-manager/";

    public virtual string WebSiteTrial => @"https://www.vendor.example/remote-desktop-manager/trial";

    public virtual string WebSiteWelcome => @"https://www.vendor.example";

    public virtual string WebSiteWhatsNew => @"https://www.vendor.example/remote-desktop-manager/release-notes";

    #endregion

    #region Methods

    /// <summary>
    /// The base accepts no connection type; a subclass must override this to allow any.
    /// </summary>
    public virtual bool IsValidConnectionType(ConnectionType connectionType)
    {
      return false;
    }

    /// <summary>
    /// Does nothing unless a subclass overrides it.
    /// </summary>
    public virtual void SetFileAssociation()
    {
    }

    #endregion

  }
}
