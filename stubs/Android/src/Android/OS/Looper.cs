// Stand-in for the Android host: the main looper is the thread that first asked for it, and a
// handler posts its work to the thread pool.
namespace Android.OS
{
    public class Looper : Java.Lang.Object
    {
        private static Looper mainLooper;

        private Looper(System.Threading.Thread thread)
        {
            Thread = Java.Lang.Thread.Of(thread);
        }

        public static Looper MainLooper => mainLooper ??= new Looper(System.Threading.Thread.CurrentThread);

        public Java.Lang.Thread Thread { get; }
    }

    public class Handler : Java.Lang.Object
    {
        public Handler(Looper looper)
        {
        }

        public bool Post(Action action)
        {
            ThreadPool.QueueUserWorkItem(_ => action());
            return true;
        }
    }
}
