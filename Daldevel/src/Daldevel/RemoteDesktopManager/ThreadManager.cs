using Daldevel.Utils.Android;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Runs work on the UI thread. Without a UI (no activity yet, or a headless host) the work
    /// runs on the calling thread.
    /// </summary>
    public static class ThreadManager
    {
        /// <summary>
        /// Runs the action on the UI thread; with wait, returns once it has run.
        /// </summary>
        public static void Invoke(Action action, bool wait = true)
        {
            var done = wait ? new ManualResetEventSlim() : null;

            var posted = ApplicationUtils.RunOnUIThreadNoActivity(() =>
            {
                try
                {
                    action();
                }
                finally
                {
                    done?.Set();
                }
            });

            if (!posted)
            {
                action();
            }
            else
            {
                done?.Wait();
            }

            done?.Dispose();
        }

        /// <summary>
        /// Queues the action to run on the UI thread after the delay, without waiting for it.
        /// </summary>
        public static void Push(Action action, int delay = 0)
        {
            Task.Delay(delay).ContinueWith(_ => Invoke(action, false));
        }
    }
}
