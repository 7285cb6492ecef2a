using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Dates, times and durations as shown to the user, in the current culture.
    /// </summary>
    public static class FormatManager
    {
        public static string GetDateFormat(bool longDateFormat)
        {
            var format = CultureInfo.CurrentCulture.DateTimeFormat;
            return longDateFormat ? format.LongDatePattern : format.ShortDatePattern;
        }

        /// <summary>
        /// The short date; empty for no date.
        /// </summary>
        public static string FormatDate(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString(GetDateFormat(false)) : string.Empty;
        }

        public static string FormatDateTime(DateTime dateTime)
        {
            return dateTime.ToString(GetDateFormat(false) + " " + CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern);
        }

        /// <summary>
        /// Hours, minutes and seconds, preceded by the days when there are any ("2 d 03:04:05").
        /// </summary>
        public static string FormatTimeSpan(TimeSpan timeSpan)
        {
            var time = timeSpan.ToString(@"hh\:mm\:ss");
            return timeSpan.Days > 0 ? $"{timeSpan.Days} d {time}" : time;
        }

        /// <summary>
        /// How long before now a local time was, in its largest whole unit ("3 hours"), followed by
        /// "ago" with addSuffix; empty for no date.
        /// </summary>
        public static string ToAgoString(DateTime? dateTime, bool addSuffix = true)
        {
            if (!dateTime.HasValue)
            {
                return string.Empty;
            }

            var elapsed = DateTime.Now - dateTime.Value;
            if (elapsed < TimeSpan.Zero)
            {
                elapsed = TimeSpan.Zero;
            }

            string text;
            if (elapsed.TotalDays >= 365)
                text = Unit((int)(elapsed.TotalDays / 365), "year");
            else if (elapsed.TotalDays >= 30)
                text = Unit((int)(elapsed.TotalDays / 30), "month");
            else if (elapsed.TotalDays >= 1)
                text = Unit((int)elapsed.TotalDays, "day");
            else if (elapsed.TotalHours >= 1)
                text = Unit((int)elapsed.TotalHours, "hour");
            else if (elapsed.TotalMinutes >= 1)
                text = Unit((int)elapsed.TotalMinutes, "minute");
            else
                text = Unit((int)elapsed.TotalSeconds, "second");

            return addSuffix ? text + " ago" : text;
        }

        public static string UtcToAgoString(DateTime? utcDateTime, bool addSuffix = true)
        {
            return ToAgoString(utcDateTime.HasValue ? DateTime.SpecifyKind(utcDateTime.Value, DateTimeKind.Utc).ToLocalTime() : null, addSuffix);
        }

        private static string Unit(int count, string unit)
        {
            return count == 1 ? $"1 {unit}" : $"{count} {unit}s";
        }
    }
}
