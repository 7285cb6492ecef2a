using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ConnectionDefinitionService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IConnectionDefinitionService : IService
    {
        bool IsCredentialType(Connection connection, bool resolveShortcut);
        bool IsGroupType(Connection connection, bool resolveShortcut);
        bool IsSessionType(Connection connection, bool resolveShortcut);
    }
}
