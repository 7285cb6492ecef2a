/*
 * Static start-up coordinator. DefaultInitialise first runs Initialise, whose body is empty, and
 * then registers ten default services into ServiceContainer, each keyed by its interface type. Run
 * raises OnStarting and then OnStarted, both synchronously and with a null sender. Shutdown and
 * DelayedInitialise have empty bodies.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using System;
    using Daldevel.RemoteDesktopManager.Services.ServiceStack;

    public class ServiceMediator
    {
        /// <summary>
        /// These events are static, so handlers stay attached for the life of the process unless
        /// they unsubscribe.
        /// </summary>
        public static event ServiceStartedHandler OnServiceStarted;

        public static event EventHandler OnStarted;

        public static event EventHandler OnStarting;

        /// <summary>
        /// Registration happens here rather than in Run, so calling Run alone leaves
        /// ServiceContainer without the default services.
        /// </summary>
        public static void DefaultInitialise()
        {
            Initialise();
            RegisterDefaultServices();
        }

        public static void Run()
        {
            // Starting is raised before Started. Both fire synchronously on the calling thread, so
            // every OnStarting handler has returned before any OnStarted handler runs.
            RaiseOnStarting();
            RaiseOnStarted();
        }

        public static void Shutdown()
        {
        }

        #region Private methods

        private static void DelayedInitialise()
        {
        }

        private static void Initialise()
        {
        }

        private static void OnClientStarted(IBaseClient client)
        {
            DelayedInitialise();
        }

        private static void RaiseOnServiceStarted(IService service)
        {
            // The null check skips raising when there are no subscribers; invoking a null delegate
            // would throw NullReferenceException.
            if (OnServiceStarted != null)
                OnServiceStarted(new ServiceStartedArgs(service));
        }

        private static void RaiseOnStarted()
        {
            // The sender is null because these are static events with no owning instance.
            if (OnStarted != null)
                OnStarted(null, EventArgs.Empty);
        }

        private static void RaiseOnStarting()
        {
            if (OnStarting != null)
                OnStarting(null, EventArgs.Empty);
        }

        private static void RegisterDefaultServices()
        {
            // Each line pairs an interface type with a new instance. The six type-specific
            // services are keyed by a closed IBaseConnectionTypeService<TType, TDescriptor>, so
            // the type pair, for example ConnectionType with ConnectionTypeDescriptor, tells them
            // apart.
            ServiceContainer.Register(typeof(ILockService), new LockService());
            ServiceContainer.Register(typeof(IErrorService), new ErrorService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<ConnectionType, Business.ConnectionTypeDescriptor>), new ConnectionTypeService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<DocumentConnectionType, Business.DocumentTypeDescriptor>), new DocumentTypeService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<DataEntryConnectionType, Business.DataEntryConnectionTypeDescriptor>), new DataEntryConnectionTypeService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<GroupConnectionType, Business.GroupConnectionTypeDescriptor>), new GroupConnectionTypeService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<CredentialResolverConnectionType, Business.CredentialResolverConnectionTypeDescriptor>), new CredentialTypeService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<ContactConnectionType, Business.ContactTypeDescriptor>), new ContactTypeService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<VPNApplication, Business.VPNTypeDescriptors.VPNTypeDescriptor>), new VPNService());
            ServiceContainer.Register(typeof(IBaseConnectionTypeService<SessionToolConnectionType, Business.SessionToolConnectionTypeDescriptor>), new SessionToolConnectionTypeService());
        }
        #endregion
    }
}
