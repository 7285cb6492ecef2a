// Stand-in for the Android host: a context whose files folder is a real folder on this machine,
// with shared preferences kept in memory and a package manager that knows the program's own package.
// Activities started through any context are recorded in StartedIntents. An activity's context shares
// the application context's folder, package, resources and preferences.
using Android.Content.PM;
using Android.Content.Res;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";

        public const string ConnectivityService = "connectivity";

        public const string WifiService = "wifi";

        public const string WindowService = "window";

        protected static readonly string DefaultFilesDir = Path.Combine(Path.GetTempPath(), "daldevel-files");

        private static readonly List<Intent> startedIntents = new List<Intent>();

        private readonly Dictionary<string, ISharedPreferences> preferences = new Dictionary<string, ISharedPreferences>();

        public Context(string filesDir, string packageName = "com.daldevel.remotedesktopmanager", string versionName = null)
        {
            Directory.CreateDirectory(filesDir);
            FilesDir = new Java.IO.File(filesDir);
            ApplicationInfo = new ApplicationInfo { PackageName = packageName };
            PackageManager = new PackageManager(packageName, versionName ?? typeof(Context).Assembly.GetName().Version?.ToString(3));
        }

        protected Context(Context baseContext)
        {
            FilesDir = baseContext.FilesDir;
            ApplicationInfo = baseContext.ApplicationInfo;
            PackageManager = baseContext.PackageManager;
            Resources = baseContext.Resources;
            preferences = baseContext.preferences;
        }

        public virtual Context ApplicationContext => this;

        public ApplicationInfo ApplicationInfo { get; }

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Java.IO.File FilesDir { get; }

        public PackageManager PackageManager { get; }

        public string PackageName => ApplicationInfo.PackageName;

        public Resources Resources { get; } = new Resources();

        /// <summary>
        /// The intents of the activities started so far, oldest first.
        /// </summary>
        public static IReadOnlyList<Intent> StartedIntents
        {
            get
            {
                lock (startedIntents)
                {
                    return startedIntents.ToArray();
                }
            }
        }

        /// <summary>
        /// The host's system services: window, clipboard, connectivity and Wi-Fi.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            return name switch
            {
                WindowService => new Views.WindowManager(),
                ClipboardService => ClipboardManager.Instance,
                ConnectivityService => new Net.ConnectivityManager(),
                WifiService => new Net.Wifi.WifiManager(),
                _ => null,
            };
        }

        /// <summary>
        /// No drawable resources are packed here: every id gives a blank placeholder.
        /// </summary>
        public Graphics.Drawables.Drawable GetDrawable(int id) => new Graphics.Drawables.ColorDrawable(Graphics.Color.Transparent);

        public void StartActivity(Intent intent)
        {
            lock (startedIntents)
            {
                startedIntents.Add(intent);
            }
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
