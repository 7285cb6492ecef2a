using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The add-ons the application ships, looked up by ID (with or without braces), and the
    /// protection of the values an add-on stores, with a key of its own.
    /// </summary>
    public static class AddOnManager
    {
        /// <summary>
        /// Loaded once, when the manager is first used; loading registers the VPN add-ons with
        /// the VPN manager.
        /// </summary>
        private static readonly List<AddOnInfo> addOns = CreateAddOns();

        public static IReadOnlyList<AddOnInfo> AddOns => addOns;

        public static AddOnInfo GetAddOnInfo(Guid addOnID) => AddOns.FirstOrDefault(a => a.AddOnID == addOnID);

        /// <summary>
        /// The add-on's name; empty for an unknown or malformed ID.
        /// </summary>
        public static string AddOnName(string addOnID)
        {
            return Guid.TryParse(addOnID, out var id) ? GetAddOnInfo(id)?.Name ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// An add-on entry whose add-on is not installed.
        /// </summary>
        public static bool IsMissingAddOn(Connection connection)
        {
            if (connection == null || connection.ConnectionType != ConnectionType.AddOn)
                return false;

            return !Guid.TryParse(connection.ConnectionSubType, out var id) || GetAddOnInfo(id) == null;
        }

        public static string Encrypt(string value, string addOnID)
        {
            return string.IsNullOrEmpty(value) ? value : value.EncryptWithKeyAsBase64String(GetKey(addOnID));
        }

        public static string Decrypt(string encryptedValue, string addOnID)
        {
            return string.IsNullOrEmpty(encryptedValue) ? encryptedValue : encryptedValue.DecryptWithKeyAsUtf8String(GetKey(addOnID));
        }

        /// <summary>
        /// The key of an add-on, derived from its ID.
        /// </summary>
        private static byte[] GetKey(string addOnID)
        {
            if (!Guid.TryParse(addOnID, out var id))
                throw new ArgumentException("Not an add-on ID: " + addOnID, nameof(addOnID));

            return Managed.DeriveKey(Encoding.UTF8.GetBytes(id.ToString("D")));
        }

        private static List<AddOnInfo> CreateAddOns()
        {
            var sessionAddOns = new BaseSessionAddOn[] { new AmmyyAdminAddOn(), new SecureCRTAddOn(), new VMwareVmrcAddOn(), new AzureStorageExplorerAddOn(), new WindowsExplorerAddOn() };
            var list = sessionAddOns.Select(a => new AddOnInfo { AddOnID = a.AddOnID, Name = a.Name, SvgName = a.SvgName, Type = AddOnInfo.AddOnType.SessionAddOn, IsIntegrated = true }).ToList();

            var vpn = new TheGreenBowVPNAddOn();
            list.Add(new AddOnInfo { AddOnID = vpn.AddOnID, Name = vpn.Name, SvgName = vpn.SvgName, Type = AddOnInfo.AddOnType.VpnAddOn, IsIntegrated = true });
            VPNManager.RegisterAddOn(vpn, true);
            return list;
        }
    }
}
