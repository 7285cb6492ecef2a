/*
 * Exposes contact types through the static ContactTypeManager and keeps no state; lookups, name
 * formatting and type IDs are forwarded unchanged.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class ContactTypeService : IBaseConnectionTypeService<ContactConnectionType, ContactTypeDescriptor>, IContactTypeService
	{
		public IConnectionTypeDescriptor[] Descriptors => ContactTypeManager.Descriptors;

		public string ServiceName => nameof(ContactTypeService);

		/// <summary>
		/// Both explicit implementations cast the shared IConnectionTypeDescriptor array to
		/// ContactTypeDescriptor[]. Array covariance makes the cast succeed only when the manager's
		/// array really has that element type; otherwise it throws InvalidCastException.
		/// </summary>
		ContactTypeDescriptor[] IBaseConnectionTypeService<ContactConnectionType, ContactTypeDescriptor>.Descriptors => (ContactTypeDescriptor[])Descriptors;

		ContactTypeDescriptor[] IContactTypeService.Descriptors => (ContactTypeDescriptor[])Descriptors;

		public ContactTypeDescriptor Find(ContactConnectionType connectionType, string connectionSubType) => ContactTypeManager.Find(connectionType, connectionSubType);

		public string FormatContactName(string contactID) => ContactTypeManager.FormatContactName(contactID);

		public string FormatContactName(Connection contactConnection) => ContactTypeManager.FormatContactName(contactConnection);

		public string GetTypeID(ContactConnectionType connectionType, string connectionSubType) => ContactTypeManager.GetTypeID(connectionType, connectionSubType);
	}
}
