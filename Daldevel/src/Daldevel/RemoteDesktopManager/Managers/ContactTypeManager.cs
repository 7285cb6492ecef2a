using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Registry of the contact kinds, one per ContactConnectionType value.
    /// </summary>
    public static class ContactTypeManager
    {
        public static ContactTypeDescriptor[] Descriptors { get; } = Enum.GetValues<ContactConnectionType>().Distinct()
            .Select(t => (ContactTypeDescriptor)new DefaultContactTypeDescriptor(t)).ToArray();

        public static ContactTypeDescriptor Find(ContactConnectionType connectionType, string connectionSubType)
        {
            return Descriptors.FirstOrDefault(d => d.ConnectionType == connectionType && string.Equals(d.SubType ?? string.Empty, connectionSubType ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                   ?? Descriptors.FirstOrDefault(d => d.ConnectionType == connectionType);
        }

        public static string GetTypeID(ContactConnectionType connectionType, string connectionSubType) => "Contact" + connectionType + connectionSubType;

        /// <summary>
        /// The name of the contact entry with this ID in the current vault; empty when there is none.
        /// </summary>
        public static string FormatContactName(string contactID)
        {
            if (string.IsNullOrEmpty(contactID))
                return string.Empty;

            return FormatContactName(EngineCurrencyManager.DataSourceEngine?.FindConnection(contactID));
        }

        /// <summary>
        /// The contact's name with its variables replaced.
        /// </summary>
        public static string FormatContactName(Connection contactConnection) => contactConnection?.GetNameFormatted() ?? string.Empty;
    }
}
