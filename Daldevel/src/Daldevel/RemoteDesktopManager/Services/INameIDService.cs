/*
 * Declares the name-ID contract that is resolved from the service container. Six GetNameID
 * overloads each map a connection-type enum and a subtype string to a string ID.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="NameIDService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface INameIDService : IService
    {
        /// <summary>
        /// The compiler selects the overload from the enum type of the first argument, so a caller
        /// cannot pass a plain int without choosing an enum.
        /// </summary>
        string GetNameID(CredentialResolverConnectionType connectionType, string connectionSubType);
        string GetNameID(GroupConnectionType connectionType, string connectionSubType);
        string GetNameID(DataEntryConnectionType connectionType, string connectionSubType);
        string GetNameID(ConnectionType connectionType, string connectionSubType);
        string GetNameID(DocumentConnectionType connectionType, string connectionSubType);
        string GetNameID(SyncConnectionType connectionType, string connectionSubType);
    }
}
