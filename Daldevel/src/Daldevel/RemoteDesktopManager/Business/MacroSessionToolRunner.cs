using Android.App;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Types the keys of a typing macro, with the target entry's variables already expanded, into
    /// the focused session.
    /// </summary>
    public class MacroSessionToolRunner : BaseSessionToolRunner
    {
        public override ToolExecuteResult Execute(Connection sessionTool, Connection currentConnection)
        {
            new Instrumentation().SendStringSync(sessionTool.Tools.Script);
            return new ToolExecuteResult(true);
        }
    }
}
