namespace Daldevel.RemoteDesktopManager.Services
{
    using System;

    /// <summary>
    /// Provides convenience arguments for consumers who need to act when a
    /// service starts.
    /// </summary>
    public class ServiceStartedArgs : EventArgs
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only.
        /// </summary>
        private IService service;

        // Constructors
        public ServiceStartedArgs(IService theService)
        {
            service = theService;
        }

        // Properties
        public IService Service => service;
    }
}
