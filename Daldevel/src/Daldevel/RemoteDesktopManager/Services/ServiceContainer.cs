using System.Collections.Concurrent;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Process-wide registry of service instances, keyed by the type they are registered under
    /// (an interface, or a closed generic interface such as IBaseConnectionTypeService&lt;,&gt;).
    /// </summary>
    public static class ServiceContainer
    {
        private static readonly ConcurrentDictionary<Type, object> services = new ConcurrentDictionary<Type, object>();

        /// <summary>
        /// Registers the instance under the type; registering the same type again replaces the
        /// earlier instance.
        /// </summary>
        public static void Register(Type type, object service)
        {
            if (type == null)
                throw new ArgumentNullException(nameof(type));
            if (service == null)
                throw new ArgumentNullException(nameof(service));
            if (!type.IsInstanceOfType(service))
                throw new ArgumentException($"{service.GetType().FullName} does not implement {type.FullName}.", nameof(service));

            services[type] = service;
        }

        /// <summary>
        /// The instance registered under the type, or null when none is.
        /// </summary>
        public static object GetService(Type type)
        {
            return type != null && services.TryGetValue(type, out var service) ? service : null;
        }

        /// <summary>
        /// The instance registered under T; throws when none is, since the caller cannot go on.
        /// </summary>
        public static T Resolve<T>() where T : class
        {
            return TryResolve<T>() ?? throw new InvalidOperationException($"No service is registered for {typeof(T).FullName}.");
        }

        /// <summary>
        /// The instance registered under T, or null when none is.
        /// </summary>
        public static T TryResolve<T>() where T : class
        {
            return GetService(typeof(T)) as T;
        }
    }
}
