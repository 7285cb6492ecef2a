// Stand-in for the Android host: java.lang.Thread over the managed thread.
namespace Java.Lang
{
    public class Thread : Object
    {
        private readonly System.Threading.Thread thread;

        private Thread(System.Threading.Thread thread)
        {
            this.thread = thread;
        }

        /// <summary>
        /// A new wrapper each call, unlike Java's single object; equality compares the wrapped
        /// thread.
        /// </summary>
        public static Thread CurrentThread() => new Thread(System.Threading.Thread.CurrentThread);

        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);

        internal static Thread Of(System.Threading.Thread thread) => new Thread(thread);

        public override bool Equals(object obj) => obj is Thread other && other.thread == thread;

        public override int GetHashCode() => thread.ManagedThreadId;

        public static bool operator ==(Thread left, Thread right) => Equals(left, right);

        public static bool operator !=(Thread left, Thread right) => !Equals(left, right);
    }

    public interface ICharSequence
    {
    }
}
