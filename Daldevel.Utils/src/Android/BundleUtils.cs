/*
 * Extension methods that read Bundle values without failing on a null bundle or a missing key and
 * return a caller-supplied default instead. Enums are stored as their name strings by PutEnum and
 * parsed back by GetEnum and GetEnumSafe.
 */
using System;
using Android.OS;

namespace Daldevel.Utils.Android
{
    public static class BundleUtils
    {
        public static bool GetBooleanSafe(this Bundle bundle, string bundleKey, bool defaultValue = false)
        {
            if (bundle == null)
            {
                return defaultValue;
            }

            // The key check is needed because GetBoolean returns false for a missing key, so a
            // default of true would otherwise be ignored.
            if (!bundle.ContainsKey(bundleKey))
            {
                return defaultValue;
            }

            return bundle.GetBoolean(bundleKey);
        }

        public static T GetEnum<T>(this Bundle bundle, string bundleKey) where T : struct
        {
            // Enum.Parse is case-sensitive and throws on a null string, an unknown name or a null
            // bundle. Callers that cannot accept that use GetEnumSafe.
            return (T)Enum.Parse(typeof(T), bundle.GetString(bundleKey));
        }

        public static T GetEnumSafe<T>(this Bundle bundle, string bundleKey, T defaultValue = default(T)) where T : struct
        {
            try
            {
                // Any failure, including a missing key or a null bundle, falls back to
                // defaultValue.
                return bundle.GetEnum<T>(bundleKey);
            }
            catch
            {
                return defaultValue;
            }
        }

        public static int GetIntSafe(this Bundle bundle, string bundleKey, int defaultValue = 0)
        {
            if (bundle == null)
            {
                return defaultValue;
            }

            // Without this check GetInt would return 0 for a missing key instead of the chosen
            // default; GetLongSafe does the same for longs.
            if (!bundle.ContainsKey(bundleKey))
            {
                return defaultValue;
            }

            return bundle.GetInt(bundleKey);
        }

        public static long GetLongSafe(this Bundle bundle, string bundleKey, long defaultValue = 0)
        {
            if (bundle == null)
            {
                return defaultValue;
            }

            if (!bundle.ContainsKey(bundleKey))
            {
                return defaultValue;
            }

            return bundle.GetLong(bundleKey);
        }

        public static string[] GetStringArraySafe(this Bundle bundle, string bundleKey, string[] defaultValue = null)
        {
            if (bundle == null)
            {
                return defaultValue;
            }

            if (!bundle.ContainsKey(bundleKey))
            {
                return defaultValue;
            }

            // A key that is present returns its stored value as-is, even null, rather than the
            // default.
            return bundle.GetStringArray(bundleKey);
        }

        public static string GetStringSafe(this Bundle bundle, string bundleKey, string defaultValue = null)
        {
            if (bundle == null)
            {
                return defaultValue;
            }

            if (!bundle.ContainsKey(bundleKey))
            {
                return defaultValue;
            }

            return bundle.GetString(bundleKey);
        }

        public static void PutEnum<T>(this Bundle bundle, string bundleKey, T @enum) where T : struct
        {
            if (bundle == null)
            {
                return;
            }

            // ToString writes the member name, or digits for an unnamed value; Enum.Parse in
            // GetEnum accepts both forms.
            bundle.PutString(bundleKey, @enum.ToString());
        }
    }
}
