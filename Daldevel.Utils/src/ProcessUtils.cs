/*
 * Tells whether a process has exited. It treats null as exited and the current process as running.
 */
using System;
using System.Diagnostics;

namespace Daldevel.Utils
{
    public static class ProcessUtils
    {
        public static bool HasExited(Process process)
        {
            if (process == null)
            {
                return true;
            }

            try
            {
                if (process.Id != Process.GetCurrentProcess().Id)
                {
                    return process.HasExited;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Failures such as a process that was never started or cannot be queried count as
                // not exited.
                return false;
            }
        }
    }
}
