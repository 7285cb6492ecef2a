using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="KeywordsService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IKeywordsService : IService
    {
        Keyword[] GetKeywords(string currentKeywords);
        SortableBindingList<Keyword> GetKeywords(string currentKeywords, Connection[] connections);
    }
}
