using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="HuduService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IHuduService : IService
    {
        List<HuduCompany> GetCompanies(string server, string apiKey, List<HuduCompany> companies, int pageNumber);
        bool GetPassword(string server, string apiKey, HuduCredential credential);
        List<HuduCredential> GetPasswords(string server, string apiKey, string companyID, int page, List<HuduCredential> credentials);
    }
}
