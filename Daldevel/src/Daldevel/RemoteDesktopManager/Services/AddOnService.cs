/*
 * Exposes add-on operations behind IAddOnService by forwarding each call unchanged to the static
 * AddOnManager: add-on names, per-add-on encryption and decryption, and missing-add-on checks for
 * a connection. ServiceName returns the fixed identifier "AddOnService".
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class AddOnService : IAddOnService
    {
        public string ServiceName
        {
            get { return "AddOnService"; }
        }

        public string AddOnName(string addOnID)
        {
            return AddOnManager.AddOnName(addOnID);
        }

        public string Decrypt(string encryptedValue, string addOnID)
        {
            return AddOnManager.Decrypt(encryptedValue, addOnID);
        }

        public string Encrypt(string value, string addOnID)
        {
            return AddOnManager.Encrypt(value, addOnID);
        }

        public bool IsMissingAddOn(Connection connection)
        {
            return AddOnManager.IsMissingAddOn(connection);
        }
    }
}
