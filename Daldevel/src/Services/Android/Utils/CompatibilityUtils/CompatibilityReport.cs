/*
 * Collects compatibility results for a connection and reduces them to the most severe level
 * present.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Managers;

namespace Services.Android.Utils.CompatibilityUtils
{
    public class CompatibilityReport
    {
        public CompatibilityReport()
        {
            Results = new List<CompatibilityResult>();
        }

        /// <summary>
        /// Checks Error first, then SilentWarning, then Warning, so SilentWarning ranks above
        /// Warning here; for example, results [Warning, SilentWarning] give SilentWarning. An empty
        /// list gives FullCompatibility.
        /// </summary>
        public CompatibilityLevel LowestCompatibilityLevel
        {
            get
            {
                if (Results == null)
                {
                    return CompatibilityLevel.FullCompatibility;
                }

                if (Results.Exists((result) => result.CompatibilityLevel == CompatibilityLevel.Error))
                {
                    return CompatibilityLevel.Error;
                }

                if (Results.Exists((result) => result.CompatibilityLevel == CompatibilityLevel.SilentWarning))
                {
                    return CompatibilityLevel.SilentWarning;
                }

                if (Results.Exists((result) => result.CompatibilityLevel == CompatibilityLevel.Warning))
                {
                    return CompatibilityLevel.Warning;
                }

                return CompatibilityLevel.FullCompatibility;
            }
        }

        /// <summary>
        /// The constructor creates the list, and callers add results to it directly.
        /// </summary>
        public List<CompatibilityResult> Results { get; private set; }
    }
}
