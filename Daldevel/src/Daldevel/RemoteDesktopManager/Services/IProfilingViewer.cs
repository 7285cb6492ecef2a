namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The window that shows the profiler's output while it is visible.
    /// </summary>
    public interface IProfilingViewer
    {
        bool Visible { get; }

        void LogDebug(string text);

        void LogProfiler(string text);
    }
}
