using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="CountryService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ICountryService : IService
    {
        SortableBindingList<CountryInfo> Countries { get; }
        string GetCountryCode(string countryName);
        string GetCountryName(string countryCode);
    }
}
