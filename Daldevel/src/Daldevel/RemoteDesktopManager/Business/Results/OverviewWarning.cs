namespace Daldevel.RemoteDesktopManager.Business.Results
{
    /// <summary>
    /// A notice shown at the top of an entry overview (sealed, out of sync, risky events...).
    /// </summary>
    public class OverviewWarning
    {
        public OverviewWarning(string details, string message, WarningStateColor color)
        {
            Details = details ?? string.Empty;
            Message = message ?? string.Empty;
            Color = color;
        }

        /// <summary>
        /// Longer text shown on demand; empty when the message says it all.
        /// </summary>
        public string Details { get; }

        public string Message { get; }

        public WarningStateColor Color { get; }
    }
}
