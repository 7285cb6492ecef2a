using System;
using System.Threading.Tasks;
using TeamPassManagement;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="TeamPassService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ITeamPassService : IService
    {
        string[,] GetItem(string host, string apikey, string id);
    }
}
