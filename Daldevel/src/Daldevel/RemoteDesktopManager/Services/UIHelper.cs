/*
 * Formats durations into localized text, picks date and time patterns for the active culture, and
 * parses displayed file sizes back into byte counts. The pattern getters share one rule: use
 * LocalizationManager.OriginalCultureInfo when it is set, otherwise the current thread's UI
 * culture, then choose long or short patterns from the flags. Duration and size text rely on the
 * localized unit labels in UIResources.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Android.App;
using Android.Views;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Services
{
    public static class UIHelper
    {
        public static string FormatTimeSpan(TimeSpan timeSpan)
        {

            // The int cast drops fractional seconds, so 90.9 seconds formats the same as 90.
            return FormatTimeSpan((int)timeSpan.TotalSeconds);
        }

        public static string FormatTimeSpan(int seconds)
        {
            string day = string.Empty;
            string hour = string.Empty;
            string minute = string.Empty;
            string second = string.Empty;

            // Each unit is taken from the largest down, subtracting what it used: for 90061
            // seconds, 1 day leaves 3661, 1 hour leaves 61, 1 minute leaves 1, giving "1 day 1
            // hour 1 min 1 sec" with the UIResources labels.
            int dayValue = seconds / 86400;
            if (dayValue > 1)
            {
                day = dayValue.ToString() + " " + UIResources.lblDayLowercase + " ";
                seconds -= (dayValue * 60 * 60 * 24);
            }
            else if (dayValue > 0)
            {
                day = dayValue.ToString() + " " + UIResources.lblDayLowercase + " ";
                seconds -= (dayValue * 60 * 60 * 24);
            }

            int hourValue = seconds / 3600;
            if (hourValue > 1)
            {
                hour = hourValue.ToString() + " " + UIResources.lblHourLowercase + " ";
                seconds -= (hourValue * 60 * 60);
            }
            else if (hourValue > 0)
            {
                hour = hourValue.ToString() + " " + UIResources.lblHourLowercase + " ";
                seconds -= (hourValue * 60 * 60);
            }

            int minuteValue = seconds / 60;
            if (minuteValue > 1)
            {
                minute = minuteValue.ToString() + " " + UIResources.lblMinLowercase + " ";
                seconds -= (minuteValue * 60);
            }
            else if (minuteValue > 0)
            {
                minute = minuteValue.ToString() + " " + UIResources.lblMinLowercase + " ";
                seconds -= (minuteValue * 60);
            }

            // Zero or negative input leaves every part empty and returns an empty string; any unit
            // whose value is zero is left out entirely.
            if (seconds == 1)
            {
                second = "1 " + UIResources.lblSecLowercase;
            }
            else if (seconds > 0)
            {
                second = seconds.ToString() + " " + UIResources.lblSecLowercase;
            }

            // Every part except seconds ends with a space, so TrimEnd removes the trailing one
            // when the last part is a day, hour or minute.
            return (day + hour + minute + second).TrimEnd();
        }

        public static string GetDateFormat(bool longDateFormat = false)
        {
            DateTimeFormatInfo dateTimeFormatInfo;

            if (LocalizationManager.OriginalCultureInfo != null)
            {
                dateTimeFormatInfo = LocalizationManager.OriginalCultureInfo.DateTimeFormat;
            }
            else
            {
                dateTimeFormatInfo = Thread.CurrentThread.CurrentUICulture.DateTimeFormat;
            }

            if (longDateFormat)
            {
                return dateTimeFormatInfo.LongDatePattern;
            }
            else
            {
                return dateTimeFormatInfo.ShortDatePattern;
            }
        }

        public static string GetDateTimeFormat(bool longDateFormat = false, bool longTimeFormat = false)
        {
            DateTimeFormatInfo dateTimeFormatInfo;

            if (LocalizationManager.OriginalCultureInfo != null)
            {
                dateTimeFormatInfo = LocalizationManager.OriginalCultureInfo.DateTimeFormat;
            }
            else
            {
                dateTimeFormatInfo = Thread.CurrentThread.CurrentUICulture.DateTimeFormat;
            }

            // Each flag independently switches its half between the long and short pattern, and
            // the two halves are joined by one space.
            if (longDateFormat && longTimeFormat)
            {
                return dateTimeFormatInfo.LongDatePattern + " " + dateTimeFormatInfo.LongTimePattern;
            }
            else if (longDateFormat)
            {
                return dateTimeFormatInfo.LongDatePattern + " " + dateTimeFormatInfo.ShortTimePattern;
            }
            else if (longTimeFormat)
            {
                return dateTimeFormatInfo.ShortDatePattern + " " + dateTimeFormatInfo.LongTimePattern;
            }
            else
            {
                return dateTimeFormatInfo.ShortDatePattern + " " + dateTimeFormatInfo.ShortTimePattern;
            }
        }

        public static long GetFileSizeFromDisplay(string str)
        {
            // Both the English suffix and the localized label are accepted for each unit; text
            // ending in none of them yields 0.
            bool isGB = str.EndsWith("GB") || str.EndsWith(UIResources.lblGB);
            bool isMB = str.EndsWith("MB") || str.EndsWith(UIResources.lblMB);
            bool isKB = str.EndsWith("KB") || str.EndsWith(UIResources.lblKB);
            bool isBytes = str.EndsWith("Bytes") || str.EndsWith(UIResources.lblBytes);

            if (!isGB && !isMB && !isKB && !isBytes)
            {
                return 0;
            }

            // Drops everything from the last space onward, so "1.5 MB" becomes "1.5".
            str = str.Remove(str.LastIndexOf(' '));
            float size;
            try
            {
                // The current culture is tried first so that localized decimal separators parse;
                // the invariant culture is the fallback, and text that neither accepts yields 0.
                size = float.Parse(str, NumberStyles.Number, CultureInfo.CurrentCulture);
            }
            catch
            {
                try
                {
                    size = float.Parse(str, NumberStyles.Number, CultureInfo.InvariantCulture);
                }
                catch
                {
                    return 0;
                }
            }

            if (isGB)
            {
                // Units are binary multiples, so "1.5 MB" gives 1.5 * 1024 * 1024 = 1572864 bytes;
                // the cast to long truncates any fraction.
                return (long)(size * 1024 * 1024 * 1024);
            }
            else if (isMB)
            {
                return (long)(size * 1024 * 1024);
            }
            else if (isKB)
            {
                return (long)(size * 1024);
            }
            else
            {
                return (long)size;
            }
        }

        public static string GetTimeFormat(bool longDateFormat = false)
        {
            DateTimeFormatInfo dateTimeFormatInfo;

            if (LocalizationManager.OriginalCultureInfo != null)
            {
                dateTimeFormatInfo = LocalizationManager.OriginalCultureInfo.DateTimeFormat;
            }
            else
            {
                dateTimeFormatInfo = Thread.CurrentThread.CurrentUICulture.DateTimeFormat;
            }

            // longDateFormat set to true selects the long time pattern; false gives the short one.
            if (longDateFormat)
            {
                return dateTimeFormatInfo.LongTimePattern;
            }
            else
            {
                return dateTimeFormatInfo.ShortTimePattern;
            }
        }
    }
}
