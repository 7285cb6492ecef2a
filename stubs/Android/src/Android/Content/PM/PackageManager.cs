// Stand-in for the Android host: the package manager, which knows the program's own package and a
// web browser that views http and https links.
namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        private static readonly ComponentName Browser = new ComponentName("com.android.browser", "com.android.browser.BrowserActivity");

        private readonly string packageName;
        private readonly string versionName;

        public PackageManager(string packageName, string versionName)
        {
            this.packageName = packageName;
            this.versionName = versionName;
        }

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            return packageName == this.packageName ? new PackageInfo { PackageName = packageName, VersionName = versionName } : null;
        }

        /// <summary>
        /// The activity that would handle the intent, or null when no installed app handles it.
        /// </summary>
        internal ComponentName ResolveActivity(Intent intent)
        {
            string scheme = intent.Data?.Scheme;
            bool isWebLink = string.Equals(scheme, "http", StringComparison.OrdinalIgnoreCase) || string.Equals(scheme, "https", StringComparison.OrdinalIgnoreCase);
            return intent.Action == Intent.ActionView && isWebLink ? Browser : null;
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }
    }

    public class ApplicationInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }

    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
        Activities = 1,
    }
}
