using System;

namespace Daldevel.RemoteDesktopManager.Business.Results
{
    /// <summary>
    /// The overview of a sub-entry, shown under its parent's.
    /// </summary>
    public class SubConnectionOverview
    {
        public string Title { get; set; } = string.Empty;

        public string SubTitle { get; set; } = string.Empty;

        /// <summary>
        /// The entry's picture as a base-64 PNG.
        /// </summary>
        public string Image { get; set; } = string.Empty;

        public OverviewRow[] GeneralSubRows { get; set; } = Array.Empty<OverviewRow>();

        public OverviewRow[] ConnectionSubRows { get; set; } = Array.Empty<OverviewRow>();

        public OverviewRow[] AdditionalSubRows { get; set; } = Array.Empty<OverviewRow>();
    }
}
