using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// In-process message bus: whatever is posted reaches, on the posting thread, every current
    /// subscriber to its type.
    /// </summary>
    public static class EventBusService
    {
        private static readonly ISubject<object> bus = Subject.Synchronize(new Subject<object>());

        /// <summary>
        /// The messages of type T posted from now on.
        /// </summary>
        public static IObservable<T> GetEvent<T>() => bus.OfType<T>();

        public static void Post(object message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            bus.OnNext(message);
        }
    }
}
