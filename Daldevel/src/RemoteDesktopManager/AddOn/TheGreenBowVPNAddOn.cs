/*
 * VPN add-on for the TheGreenBow client that provides only its identity and fixed results. Open
 * returns null, Close reports success, GetConnections returns a new empty list, and every static
 * path property returns an empty string.
 */
using System;
using System.Collections.Generic;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace RemoteDesktopManager.AddOn
{
  public class TheGreenBowVPNAddOn : BaseVPNAddOnOptional
  {
    #region Properties

    public const string ADDON_ID = "{8EF45E41-D957-43a9-9B12-07EB6C07665F}";
    private const string APPLICATION_NAME = "TheGreenBow IPSEC VPN Client";
    public static string ApplicationPath => string.Empty;
    public static string InstallationPath => string.Empty;

    public static string TempConnectionPath => string.Empty;
    public static string TempFileName => string.Empty;

    public override string AddOnDescription => "TheGreenBow IPSEC VPN Client AddOn";

    public override Guid AddOnID => new Guid(ADDON_ID);

    public override string Name => APPLICATION_NAME;

    public override string SvgName => SvgNames.TheGreenBow;

    #endregion

    #region Methods

    public static List<string> GetConnections(string encryptedPassword, bool forceRefresh)
    {
      return new List<string>();
    }

    /// <summary>
    /// Returns true without doing any work, whatever VPN name is passed.
    /// </summary>
    public override bool Close(string vpnName, string properties, Connection connection)
    {
      return true;
    }

    /// <summary>
    /// Returns null, so callers must treat the open result as missing.
    /// </summary>
    public override VPNOpenResult Open(string properties, string oneTimePassword, Connection connection)
    {
      return null;
    }

    #endregion
  }
}
