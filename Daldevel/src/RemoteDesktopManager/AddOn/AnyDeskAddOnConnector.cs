/*
 * AnyDesk connector that takes all behavior from its base class and supplies no session editor.
 */
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace RemoteDesktopManager.AddOn
{
  public class AnyDeskAddOnConnector : BaseSessionAddOnOptionalConnector
  {
    #region Properties

    private const string APPLICATION_EXECUTABLE = "AnyDesk.exe";
    private const string DEFAULT_PATH = "AnyDesk";

    #endregion

    #region Methods
    /// <summary>
    /// Returns null, so callers must be ready for a missing editor.
    /// </summary>
    public override ISessionEditorUserControl CreateEditor()
    {
      return null;
    }
    #endregion
  }
}
