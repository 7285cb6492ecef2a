using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="AddOnService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IAddOnService : IService
    {
        string AddOnName(string addOnID);
        string Decrypt(string encryptedValue, string addOnID);
        string Encrypt(string value, string addOnID);
        bool IsMissingAddOn(Connection connection);
    }
}
