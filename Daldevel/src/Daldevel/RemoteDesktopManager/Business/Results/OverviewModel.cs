using System;

namespace Daldevel.RemoteDesktopManager.Business.Results
{
    /// <summary>
    /// What the overview template renders: the title, the notices and one overview per entry.
    /// </summary>
    public class OverviewModel
    {
        public string FileName { get; set; } = string.Empty;

        public OverviewWarning[] Warnings { get; set; } = Array.Empty<OverviewWarning>();

        public OverviewEntry[] Entries { get; set; } = Array.Empty<OverviewEntry>();
    }
}
