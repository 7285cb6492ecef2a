// Stand-in for the Android host: the application object and the activity.
// The host (here App/Program.cs) points Application.Context at a context before the program starts.
using Android.Content;

namespace Android.App
{
    public class Application : Context
    {
        public Application()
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
        public Activity(string filesDir) : base(filesDir)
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
    }
}
