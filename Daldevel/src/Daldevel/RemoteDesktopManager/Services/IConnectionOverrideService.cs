namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ConnectionOverrideService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IConnectionOverrideService : IService
    {
        string ConnectionLocalOverridesSaverString { get; set; }
        void MigrateLocalOverrideToSensitive();
    }
}
