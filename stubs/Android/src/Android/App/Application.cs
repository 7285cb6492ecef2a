// Stand-in for the Android host: the application object and the activity.
// The host (here App/Program.cs) points Application.Context at a context before the program starts;
// an application object created after that shares the files folder of that context, and an activity
// shares that context's folder, package and preferences. The host creates and destroys an activity
// through Instrumentation.
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Application : Context
    {
        public Application() : base(Context?.FilesDir.AbsolutePath ?? DefaultFilesDir)
        {
        }

        /// <summary>
        /// The constructor Android calls for a program's own application class.
        /// </summary>
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : this()
        {
        }

        public static Context Context { get; set; }

        public virtual void OnCreate()
        {
        }

        public virtual void OnTerminate()
        {
        }
    }

    public class Activity : Context
    {
        public Activity() : base(Application.Context ?? new Context(DefaultFilesDir))
        {
        }

        public bool IsDestroyed { get; set; }

        public Views.IWindowManager WindowManager { get; } = new Views.WindowManager();

        public override Context ApplicationContext => Application.Context ?? this;

        /// <summary>
        /// There is no UI thread here: the action runs at once on the calling thread.
        /// </summary>
        public void RunOnUiThread(Action action)
        {
            action();
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnDestroy()
        {
        }

        internal void PerformCreate(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        internal void PerformDestroy()
        {
            OnDestroy();
            IsDestroyed = true;
        }
    }
}
