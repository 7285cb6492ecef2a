/*
 * Session add-on for Ammyy Admin that declares its identity and capabilities and keeps the
 * connection host inside XML parameters. GetHost and SetHost parse the parameters with
 * AmmyyAdminConfiguration, so the host is read and written only through that class's XML form. No
 * session editor exists on this platform.
 */
using System;
using System.Runtime.InteropServices;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace RemoteDesktopManager.AddOn
{
  public class AmmyyAdminAddOn : BaseSessionAddOnOptional
  {
    #region Properties

    public const string ADDON_ID = "{66F685DA-9EAB-47EA-9584-AB98BAA703B1}";
    private const string APPLICATION_EXECUTABLE = "AA_v3.exe";
    private const string APPLICATION_EXECUTABLE0 = "AA_v3.0.exe";
    private const string APPLICATION_EXECUTABLE1 = "AA_v3.1.exe";
    private const string APPLICATION_EXECUTABLE2 = "AA_v3.2.exe";
    private const string APPLICATION_EXECUTABLE3 = "AA_v3.3.exe";
    private const string APPLICATION_NAME = "Ammyy Admin";
    private const string ASDM_DEFAULT_PATH = "Ammyy";

    public override string AddOnDescription => "Ammyy Admin AddOn";

    /// <summary>
    /// Parses the constant on every access; each call returns an equal Guid.
    /// </summary>
    public override Guid AddOnID => new Guid(ADDON_ID);

    /// <summary>
    /// Takes the version of the assembly that holds the runtime type, so a subclass in another
    /// assembly reports that assembly's version.
    /// </summary>
    public override string AddOnVersion => GetType().Assembly.GetName().Version.ToString();

    public override ConnectionCategory ConnectionCategory => ConnectionCategory.RemoteControl;

    /// <summary>
    ///   Name of the application tool selector.
    /// </summary>
    public override string Name => APPLICATION_NAME;

    public override bool SupportCredentialRepository => true;

    public override bool SupportCredentials => false;

    /// <summary>
    ///   Svg name
    /// </summary>
    public override string SvgName => SvgNames.AmmyyAdmin;

    #endregion


    #region Methods
    public override ISessionEditorUserControl CreateEditor()
    {
      // Throws instead of returning null, so callers on this platform must not ask this add-on for
      // an editor.
      throw new PlatformNotSupportedException();
    }

    public override string GetHost(string parameters, Connection connection)
    {
      return AmmyyAdminConfiguration.FromXml(parameters).Host;
    }

    /// <summary>
    /// Parses the parameters, replaces only the host and serializes the result again; the other
    /// settings are kept only as far as AmmyyAdminConfiguration keeps them in its XML.
    /// </summary>
    public override string SetHost(string parameters, string host, Connection connection)
    {
      var configuration = AmmyyAdminConfiguration.FromXml(parameters);
      configuration.Host = host;
      return configuration.ToXml();
    }
    #endregion
  }
}
