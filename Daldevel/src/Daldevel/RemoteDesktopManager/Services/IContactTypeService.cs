/*
 * Defines the contact type registry and contact name formatting, with its own Descriptors and Find
 * rather than deriving from IBaseConnectionTypeService.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ContactTypeService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IContactTypeService : IService
    {
        ContactTypeDescriptor[] Descriptors { get; }
        ContactTypeDescriptor Find(ContactConnectionType connectionType, string connectionSubType);
        /// <summary>
        /// Formats a name either from a contact ID string or from a contact entry.
        /// </summary>
        string FormatContactName(string contactID);
        string FormatContactName(Connection contactConnection);
        string GetTypeID(ContactConnectionType connectionType, string connectionSubType);
    }
}
