// Stand-in for the Android host: the package manager, which knows only the program's own package.
namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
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
    }
}
