/*
 * Turns a connection type and subtype string into a name identifier by forwarding to
 * NameIDManager. The six overloads differ only in which connection-type enum they accept, so the
 * compiler picks one from the static type of the first argument. The service holds no state.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class NameIDService : INameIDService
	{
		public string ServiceName => "NameIDService";

		public string GetNameID(CredentialResolverConnectionType connectionType, string connectionSubType) => NameIDManager.GetNameID(connectionType, connectionSubType);
		public string GetNameID(GroupConnectionType connectionType, string connectionSubType) => NameIDManager.GetNameID(connectionType, connectionSubType);
		public string GetNameID(DataEntryConnectionType connectionType, string connectionSubType) => NameIDManager.GetNameID(connectionType, connectionSubType);
		public string GetNameID(ConnectionType connectionType, string connectionSubType) => NameIDManager.GetNameID(connectionType, connectionSubType);
		public string GetNameID(DocumentConnectionType connectionType, string connectionSubType) => NameIDManager.GetNameID(connectionType, connectionSubType);
		public string GetNameID(SyncConnectionType connectionType, string connectionSubType) => NameIDManager.GetNameID(connectionType, connectionSubType);
	}
}
