using Daldevel.RemoteDesktopManager.Properties;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Runs the command line of a session tool, with the target entry's variables already
    /// expanded, through the system shell and waits for it to exit.
    /// </summary>
    public class CommandLineSessionToolRunner : BaseSessionToolRunner
    {
        public override ToolExecuteResult Execute(Connection sessionTool, Connection currentConnection)
        {
            bool success = BusinessHelper.RunCommandLine(sessionTool.Tools.Script, true, null, true, 0, false, true, false, 0);
            return new ToolExecuteResult(success, null, success ? null : MsgResources.UnableToExecuteAction);
        }
    }
}
