/*
 * Winbox connector that adds nothing to its base class except a CreateEditor that returns no
 * editor.
 */
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Daldevel.Drawing;

namespace RemoteDesktopManager.AddOn
{
  public sealed class WinboxAddOnConnector : BaseSessionAddOnOptionalConnector
  {
    #region Methods
    /// <summary>
    /// Returns null, so callers must handle a missing editor.
    /// </summary>
    public override ISessionEditorUserControl CreateEditor()
    {
      return null;
    }
    #endregion
  }
}
