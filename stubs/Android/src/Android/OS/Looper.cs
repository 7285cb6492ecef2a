// Stand-in for the Android host: the main looper is the host's starting thread (PrepareMainLooper),
// else the thread that first asked for it, and a handler posts its work to the looper's queue, which runs the work in order on the thread pool.
namespace Android.OS
{
    public class Looper : Java.Lang.Object
    {
        private static Looper mainLooper;

        private Task queue = Task.CompletedTask;

        private Looper(System.Threading.Thread thread)
        {
            Thread = Java.Lang.Thread.Of(thread);
        }

        public static Looper MainLooper => mainLooper ??= new Looper(System.Threading.Thread.CurrentThread);

        /// <summary>
        /// Makes the calling thread the main looper's, once, as the host does before the program runs.
        /// </summary>
        public static void PrepareMainLooper()
        {
            if (mainLooper != null)
            {
                throw new InvalidOperationException("The main Looper has already been prepared.");
            }

            mainLooper = new Looper(System.Threading.Thread.CurrentThread);
        }

        public Java.Lang.Thread Thread { get; }

        /// <summary>
        /// Runs the action after everything queued before it; a failure is logged, as Android
        /// would report it, and the queue goes on.
        /// </summary>
        internal void Enqueue(Action action)
        {
            lock (this)
            {
                queue = queue.ContinueWith(_ =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        Util.Log.Error("Looper", ex.ToString());
                    }
                }, TaskScheduler.Default);
            }
        }
    }

    public class Handler : Java.Lang.Object
    {
        private readonly Looper looper;

        public Handler(Looper looper)
        {
            this.looper = looper;
        }

        public bool Post(Action action)
        {
            looper.Enqueue(action);
            return true;
        }
    }
}
