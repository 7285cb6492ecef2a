// Stand-in for the Android host: the text that Instrumentation types into the focused window is recorded in Instrumentation.Typed;
// the host creates and destroys activities through it.
namespace Android.App
{
    public class Instrumentation : Java.Lang.Object
    {
        private static readonly List<string> typed = new List<string>();

        /// <summary>
        /// The texts typed so far, oldest first.
        /// </summary>
        public static IReadOnlyList<string> Typed
        {
            get
            {
                lock (typed)
                {
                    return typed.ToArray();
                }
            }
        }

        public void CallActivityOnCreate(Activity activity, Android.OS.Bundle icicle) => activity.PerformCreate(icicle);

        public void CallActivityOnDestroy(Activity activity) => activity.PerformDestroy();

        public virtual void SendStringSync(string text)
        {
            lock (typed)
            {
                typed.Add(text);
            }
        }
    }
}
