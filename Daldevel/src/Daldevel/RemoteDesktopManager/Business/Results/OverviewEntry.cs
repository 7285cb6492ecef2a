using System;

namespace Daldevel.RemoteDesktopManager.Business.Results
{
    /// <summary>
    /// The overview of one entry: a header and its sections of rows.
    /// </summary>
    public class OverviewEntry
    {
        public string Title { get; set; } = string.Empty;

        public string SubTitle { get; set; } = string.Empty;

        /// <summary>
        /// The entry's picture as a base-64 PNG.
        /// </summary>
        public string Image { get; set; } = string.Empty;

        public TemporaryAccessWarning[] TemporaryAccessWarnings { get; set; } = Array.Empty<TemporaryAccessWarning>();

        public OverviewRow[] GeneralRows { get; set; } = Array.Empty<OverviewRow>();

        public OverviewRow[] ConnectionRows { get; set; } = Array.Empty<OverviewRow>();

        public OverviewTable CustomFieldTable { get; set; }

        public OverviewRow[] AdditionalInfoRows { get; set; } = Array.Empty<OverviewRow>();

        public OverviewRow[] AssetRows { get; set; } = Array.Empty<OverviewRow>();

        public SubConnectionOverview[] SubConnectionOverviews { get; set; } = Array.Empty<SubConnectionOverview>();
    }
}
