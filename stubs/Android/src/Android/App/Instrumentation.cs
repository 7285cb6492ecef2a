// Stand-in for the Android host: the text that Instrumentation types into the focused window is recorded in Instrumentation.Typed.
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

        public virtual void SendStringSync(string text)
        {
            lock (typed)
            {
                typed.Add(text);
            }
        }
    }
}
