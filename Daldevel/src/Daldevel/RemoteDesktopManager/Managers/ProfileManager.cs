namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// Profiling: timed sections and profiler messages written to the debug log, as the profiler
    /// options ask (level, timestamp, thread). The log is the only viewer on this platform.
    /// </summary>
    public static class ProfileManager
    {
        private static readonly Dictionary<string, Stopwatch> profiles = new Dictionary<string, Stopwatch>();

        private static int indentLevel;

        public static bool IsEnabled => OptionManager.Options.ProfilerLevel != 0;

        /// <summary>
        /// Profiles are never sent to a remote viewer from this platform.
        /// </summary>
        public static bool IsRemoteEnabled => false;

        public static bool IsProfilerLevel(ProfilerLevel level)
        {
            return OptionManager.Options.IsProfilerLevel(level);
        }

        public static void LogDebug(string text, ProfilerLevel level = ProfilerLevel.VERBOSE)
        {
            LogDebug(text, level, false);
        }

        /// <summary>
        /// Writes the text when its level is on (or when forced), indented by the open profile
        /// lines when asked.
        /// </summary>
        public static void LogDebug(string text, ProfilerLevel level, bool indentMessage, bool force = false)
        {
            if (!force && !IsProfilerLevel(level))
            {
                return;
            }

            var options = OptionManager.Options;
            string prefix = (options.ProfilerIncludeTimestamp ? DateTime.Now.ToString("HH:mm:ss.fff") + " " : string.Empty)
                            + (options.ProfilerShowByThread ? "[" + Environment.CurrentManagedThreadId + "] " : string.Empty)
                            + (indentMessage ? new string(' ', 2 * Volatile.Read(ref indentLevel)) : string.Empty);
            LogManager.LogDebug("Profiler: " + prefix + text);
        }

        /// <summary>
        /// Writes the elapsed time of every running profile.
        /// </summary>
        public static void ShowViewer()
        {
            KeyValuePair<string, Stopwatch>[] running;
            lock (profiles)
            {
                running = profiles.ToArray();
            }

            foreach (var profile in running)
            {
                LogDebug(profile.Key + ": " + profile.Value.ElapsedMilliseconds + " ms (running)", ProfilerLevel.VERBOSE, false, true);
            }
        }

        public static void StartProfile(string name)
        {
            if (!IsEnabled)
            {
                return;
            }

            lock (profiles)
            {
                profiles[name] = Stopwatch.StartNew();
            }
        }

        /// <summary>
        /// Starts a profile shown as a line of its own; the lines logged until it stops are
        /// indented under it.
        /// </summary>
        public static void StartProfileLine(string name)
        {
            if (!IsEnabled)
            {
                return;
            }

            LogDebug(name, ProfilerLevel.VERBOSE, true);
            Interlocked.Increment(ref indentLevel);
            StartProfile(name);
        }

        /// <summary>
        /// Writes the profile's elapsed time; a debug-only profile only in debug mode.
        /// </summary>
        public static void StopProfile(string name, bool debugOnly)
        {
            long? elapsed = Stop(name);
            if (elapsed.HasValue && (!debugOnly || OptionManager.Options.Debug))
            {
                LogDebug(name + ": " + elapsed.Value + " ms", ProfilerLevel.VERBOSE, true);
            }
        }

        public static void StopProfileLine(string name)
        {
            long? elapsed = Stop(name);
            if (elapsed.HasValue)
            {
                if (Interlocked.Decrement(ref indentLevel) < 0)
                {
                    Interlocked.Exchange(ref indentLevel, 0);
                }

                LogDebug(name + ": " + elapsed.Value + " ms", ProfilerLevel.VERBOSE, true);
            }
        }

        private static long? Stop(string name)
        {
            lock (profiles)
            {
                if (name == null || !profiles.Remove(name, out var stopwatch))
                {
                    return null;
                }

                return stopwatch.ElapsedMilliseconds;
            }
        }
    }
}
