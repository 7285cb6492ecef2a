using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Runs a session tool (an entry of a tool kind) against a target entry.
    /// </summary>
    public abstract class BaseSessionToolRunner
    {
        public abstract ToolExecuteResult Execute(Connection sessionTool, Connection currentConnection);
    }
}
