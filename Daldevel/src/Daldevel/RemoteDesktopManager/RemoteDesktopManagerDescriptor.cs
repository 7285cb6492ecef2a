/*
 * Fills the abstract members of ApplicationDescriptor with the values for Remote Desktop Manager.
 * The derived names in the base class follow from them: OptionBaseFileName "RemoteDesktopManager"
 * yields "RemoteDesktopManager.cfg", and ApplicationTag "RDM" prefixes the update keys. The
 * registry paths and the executable name are only constant strings here, and the files directory
 * comes from the Android context.
 */
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using static Daldevel.RemoteDesktopManager.Business.ProductLicense;

namespace Daldevel.RemoteDesktopManager
{
  public class RemoteDesktopManagerDescriptor : ApplicationDescriptor
  {
    #region Constants

    private const string APPLICATION_NAME = "Remote Desktop Manager";
    private const string BASE_OPTION_FILE_NAME = "RemoteDesktopManager";
    private const string MANIFEST_ENTERPRISE = "Daldevel.RemoteDesktopManager.RDMEnterprise.png";
    private const string REGISTRY_INSTALL_PATH = "SOFTWARE\\RemoteDesktopManager";
    private const string REGISTRY_POLICY_PATH = "SOFTWARE\\Policies\\Daldevel\\RemoteDesktopManager";

    #endregion

    /// <summary>
    /// Reuses the base class's small SVG image, so ApplicationTrayIcon, which defaults to this
    /// icon, shows the same picture.
    /// </summary>
    public override Image ApplicationIcon => ApplicationSmall;
    public override string ExecutableName => "RemoteDesktopManager.exe";
    /// <summary>
    /// Replaces the empty import filter of the base class with three file extensions, given without
    /// leading dots like DefaultFilter.
    /// </summary>
    public override string[] ImportFilter => new string[] { "pvm", "rdm", "xml" };
    public override string ManifestEnterpriseImage => MANIFEST_ENTERPRISE;

    public override string WebSiteChangeHistory => "https://forum.vendor.example/topics/23526/change-history";
    public override string WebSiteForum => @"https://api.vendor.example/Redirection/e33c8896-abfa-477f-8dd5-4b2554412eca";
    public override string WebSiteHelp => @"https://api.vendor.example/redirection/2443420c-1b4b-4653-abd3-77595a755bc9";
    #region From IApplicationDescriptor

    public override string ApplicationName => APPLICATION_NAME;

    public override string ApplicationTag => "RDM";

    public override ApplicationType ApplicationType => ApplicationType.Rdm;
    /// <summary>
    /// TrackingManager.CreateUrl adds the check-update campaign and in-app tracking values to the
    /// page address; the beta and release variants differ only in the page name.
    /// </summary>
    public override string ChangeHistoryUpdateBetaUrl => TrackingManager.CreateUrl("https://www.vendor.example/data/Rdm" + string.Empty + "ChangeHistoryBetaUpdate.htm",
                                                                                   TrackingManager.CampaignCheckUpdate,
                                                                                   TrackingManager.TrackingInApp);
    public override string ChangeHistoryUpdateUrl => TrackingManager.CreateUrl("https://www.vendor.example/data/Rdm" + string.Empty + "ChangeHistoryUpdate.htm",
                                                                               TrackingManager.CampaignCheckUpdate, 
                                                                               TrackingManager.TrackingInApp);
    public override ApplicationSource ClientApplication => ApplicationSource.RemoteDesktopManager;
    /// <summary>
    /// Returns the absolute path of the app's private files directory, not a relative subdirectory
    /// name.
    /// </summary>
    public override string LocalApplicationSubDirectory => Android.App.Application.Context.FilesDir.AbsolutePath;
    /// <summary>
    /// All option file names in the base class, and both update feed names, are built from this
    /// value.
    /// </summary>
    public override string OptionBaseFileName => BASE_OPTION_FILE_NAME;
    public override ProductNames Product => ProductNames.Rdm;

    public override string RegistryApplicationPath => REGISTRY_INSTALL_PATH;
    public override string RegistryPolicyPath => REGISTRY_POLICY_PATH;
    #endregion
  }
}
