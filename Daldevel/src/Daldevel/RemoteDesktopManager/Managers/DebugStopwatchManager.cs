using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Times a block of code: <c>using (DebugStopwatchManager.Create("name")) { ... }</c> writes
    /// how long the block took, to the profiler or, with useLogTimer, to the debug log.
    /// </summary>
    public static class DebugStopwatchManager
    {
        public static IDisposable Create(string name, bool useLogTimer = false)
        {
            return new Timing(name, useLogTimer);
        }

        private sealed class Timing : IDisposable
        {
            private readonly string name;
            private readonly bool useLogTimer;
            private readonly Stopwatch stopwatch = Stopwatch.StartNew();

            public Timing(string name, bool useLogTimer)
            {
                this.name = name;
                this.useLogTimer = useLogTimer;
            }

            public void Dispose()
            {
                stopwatch.Stop();
                var message = $"{name}: {stopwatch.ElapsedMilliseconds} ms";
                if (useLogTimer)
                {
                    LogManager.LogDebug(message, DebugLevel.Info);
                }
                else if (Kernel.ProfileService.IsEnabled)
                {
                    Kernel.ProfileService.LogDebug(message);
                }
            }
        }
    }
}
