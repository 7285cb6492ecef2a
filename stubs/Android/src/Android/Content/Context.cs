// Stand-in for the Android host: a context whose files folder is a real folder on this machine,
// with shared preferences kept in memory and a package manager that knows the program's own package.
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string WindowService = "window";

        private readonly Dictionary<string, ISharedPreferences> preferences = new Dictionary<string, ISharedPreferences>();

        public Context(string filesDir, string packageName = "com.daldevel.remotedesktopmanager", string versionName = null)
        {
            Directory.CreateDirectory(filesDir);
            FilesDir = new Java.IO.File(filesDir);
            ApplicationInfo = new ApplicationInfo { PackageName = packageName };
            PackageManager = new PackageManager(packageName, versionName ?? typeof(Context).Assembly.GetName().Version?.ToString(3));
        }

        protected Context() : this(Path.Combine(Path.GetTempPath(), "daldevel-files"))
        {
        }

        public virtual Context ApplicationContext => this;

        public ApplicationInfo ApplicationInfo { get; }

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Java.IO.File FilesDir { get; }

        public PackageManager PackageManager { get; }

        public string PackageName => ApplicationInfo.PackageName;

        public Resources Resources { get; } = new Resources();

        /// <summary>
        /// The host's system services: only the window manager is offered here.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            return name == WindowService ? new Views.WindowManager() : null;
        }

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (preferences)
            {
                if (!preferences.TryGetValue(name, out ISharedPreferences sharedPreferences))
                {
                    sharedPreferences = new SharedPreferences();
                    preferences[name] = sharedPreferences;
                }

                return sharedPreferences;
            }
        }
    }

    public class ContentResolver : Java.Lang.Object
    {
    }

    public enum FileCreationMode
    {
        Private = 0,
    }
}
