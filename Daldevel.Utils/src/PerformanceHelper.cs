/*
 * Times delegates with a Stopwatch and logs each duration in seconds, with five decimals, under
 * the "Benchmark" tag. Every call adds its time to the shared public total, which Total logs and
 * nothing resets.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Android.Util;

namespace Daldevel.Utils
{
    public static class PerformanceHelper
    {
        public static double total;

        public static void BenchmarkMethod(this Action action, string methodName)
        {
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            action();
            stopwatch.Stop();
            total += stopwatch.Elapsed.TotalSeconds;
            Log.Info("Benchmark", $"- {stopwatch.Elapsed.TotalSeconds:F5} {methodName.ToUpper()}");
        }

        public static TResult BenchmarkMethod<TResult>(this Func<TResult> action, string methodName)
        {
            // Skips this method's own frame and takes the first frame whose declaring type is
            // non-null and whose name has no "<>". That frame's class name prefixes the log line,
            // e.g. "- 0.01234 Loader.LOAD".
            MethodBase methodBase = new StackTrace().GetFrames().Skip(1).Select(frame => frame.GetMethod()).FirstOrDefault(method =>
                method?.DeclaringType is not null &&
                !method.DeclaringType.Name.Contains("<>"));

            string className = methodBase?.DeclaringType?.Name ?? "UnknownClass";
            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();
            TResult returnValue = action();
            stopwatch.Stop();
            total += stopwatch.Elapsed.TotalSeconds;
            Log.Info("Benchmark", $"- {stopwatch.Elapsed.TotalSeconds:F5} {className}.{methodName.ToUpper()}");
            return returnValue;
        }

        /// <summary>
        /// Logs the sum of every benchmark since process start.
        /// </summary>
        public static void Total()
        {
            Log.Info("Benchmark", $"Total Time : {total:F5}");
        }

    }
}
