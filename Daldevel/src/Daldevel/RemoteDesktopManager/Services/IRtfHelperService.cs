using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="RtfHelperService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IRtfHelperService : IService
    {
        string ToText(string rtf);
        string ToHtml(string rtf);
    }
}
