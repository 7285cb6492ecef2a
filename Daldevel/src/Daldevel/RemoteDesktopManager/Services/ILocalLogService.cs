namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="LocalLogService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ILocalLogService : IService
    {
        void InsertLog(LocalLogType logType, string logMessage);
    }
}
