/*
 * Supplies Windows Forms Application members backed by Android. ProductVersion reads the app
 * package's version name and caches it, CurrentCulture returns the current culture, and DoEvents
 * does nothing.
 */
#nullable enable
using Android.App;
using Android.Content;
using Android.Content.PM;
using Java.Util.Jar;
using System.Globalization;

namespace System.Windows.Forms
{
    public class Application
    {
        // object to cache the product version of app
        private static string? version;

        public static string ProductVersion
        {
            get
            {
                // Nothing is cached when the context, package manager, package name or package
                // info is missing, or when VersionName is null, so a later call tries the lookup
                // again.
                if (version is null)
                {
                    var context = Android.App.Application.Context;

                    if (context is null)
                    {
                        return string.Empty;
                    }

                    if (context.PackageManager != null && context.ApplicationInfo.PackageName != null)
                    {
                        PackageInfo? info = context.PackageManager.GetPackageInfo(context.ApplicationInfo.PackageName, 0);

                        if (info is null)
                        {
                            return string.Empty;
                        }

                        version = info.VersionName;
                        return version;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
                else
                {
                    return version;
                }
            }
        }

        public static CultureInfo CurrentCulture { get { return CultureInfo.CurrentCulture; } }

        public static void DoEvents()
        {

        }
    }
}
