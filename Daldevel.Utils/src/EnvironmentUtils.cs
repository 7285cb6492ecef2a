/*
 * Builds device and OS description strings for Android from Build values, the secure Android ID
 * and the install ID in ApplicationUtils. It also passes environment-variable expansion and
 * special-folder lookups straight through to System.Environment. The nested SpecialFolder class
 * maps each property to a System.Environment.SpecialFolder value for use with GetFolderPath.
 */
using System;
using Android.App;
using Android.OS;
using Android.Provider;
using Environment = System.Environment;

namespace Daldevel.Utils
{
    public static class EnvironmentUtils
    {
        public static string AndroidID
        {
            get
            {
                // Reads the secure Android ID through the application's content resolver.
                string deviceId = Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);

                // A null or empty ID becomes the literal "Unknown", so callers never get an empty
                // value.
                if (String.IsNullOrEmpty(deviceId))
                {
                    return "Unknown";
                }
                else
                {
                    return deviceId;
                }
            }
        }

        public static string ManufacturerModel
        {
            get
            {
                // Produces "Manufacturer - Model" with spaces around the dash.
                return $"{Build.Manufacturer} - {Build.Model}";
            }
        }

        public static string MachineName
        {
            get
            {
                // Unlike ManufacturerModel, there are no spaces around the dash and two spaces
                // before the install ID. The first use may create and persist that ID.
                return $"{Build.Manufacturer}-{Build.Model}  Install ID: {Daldevel.Utils.Android.ApplicationUtils.ApplicationInstallUniqueID}";
            }
        }

        public static string NewLine
        {
            get
            {
                return Environment.NewLine;
            }
        }

        public static string UserName
        {
            get
            {
                string releaseCodename = string.Empty;

                // Scans BuildVersionCodes for a member equal to the running SDK level and uses its
                // name as the code name.
                foreach (BuildVersionCodes buildVersionCodes in Enum.GetValues(typeof(BuildVersionCodes)))
                {
                    if (buildVersionCodes == Build.VERSION.SdkInt)
                    {
                        releaseCodename = $" ({buildVersionCodes})";
                        break;
                    }
                }

                // Gives "Android <release> (<CodeName>)", or just "Android <release>" when the SDK
                // level has no enum member.
                return $"Android {Build.VERSION.Release}{releaseCodename}";
            }
        }

        public static string ExpandEnvironmentVariables(string value)
        {
            return Environment.ExpandEnvironmentVariables(value);
        }

        public static string GetFolderPath(Environment.SpecialFolder folder)
        {
            return Environment.GetFolderPath(folder);
        }

        public static class SpecialFolder
        {
            public static Environment.SpecialFolder ApplicationData
            {
                get
                {
                    return Environment.SpecialFolder.ApplicationData;
                }
            }

            public static Environment.SpecialFolder Desktop
            {
                get
                {
                    return Environment.SpecialFolder.Desktop;
                }
            }

            public static Environment.SpecialFolder LocalApplicationData
            {
                get
                {
                    return Environment.SpecialFolder.LocalApplicationData;
                }
            }

            public static Environment.SpecialFolder MyDocuments
            {
                get
                {
                    return Environment.SpecialFolder.MyDocuments;
                }
            }

            public static Environment.SpecialFolder MyPictures
            {
                get
                {
                    return Environment.SpecialFolder.MyPictures;
                }
            }

            public static Environment.SpecialFolder Personal
            {
                get
                {
                    // Returns MyDocuments, which has the same numeric value as Personal in
                    // System.Environment.SpecialFolder.
                    return Environment.SpecialFolder.MyDocuments;
                }
            }

            public static Environment.SpecialFolder ProgramFiles
            {
                get
                {
                    return Environment.SpecialFolder.ProgramFiles;
                }
            }
        }
    }
}
