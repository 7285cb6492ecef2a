namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Common contract of every service kept in <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// Name that identifies the service.
        /// </summary>
        string ServiceName { get; }
    }
}
