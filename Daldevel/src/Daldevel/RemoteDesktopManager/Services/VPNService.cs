/*
 * Exposes VPN descriptors and operations through IVPNService, forwarding calls with their
 * arguments to VPNManager and returning its results. Descriptors is offered twice: as the typed
 * VPNTypeDescriptor array and, through IBaseConnectionTypeService, as the general connection type
 * descriptor array taken from the same property. The service keeps no state, so open and close
 * status is tracked only by the manager. Optional parameters default to null or false here and
 * those defaults reach the manager unchanged.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class VPNService : IVPNService
    {
		/// <summary>
		/// Fixed identifier returned on every call.
		/// </summary>
		public string ServiceName
		{
			get { return "VPNService"; }
		}

		public Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor[] Descriptors
		{
			get
			{
				return VPNManager.Descriptors;
			}
		}

		/// <summary>
		/// Returns the typed array through C# array covariance, so the conversion itself makes no
		/// copy; storing an element that is not a VPNTypeDescriptor into the returned array throws
		/// ArrayTypeMismatchException.
		/// </summary>
		Business.IConnectionTypeDescriptor[] IBaseConnectionTypeService.Descriptors
		{
			get
			{
				return this.Descriptors;
			}
		}

		public Daldevel.RemoteDesktopManager.Business.VpnResult AddVPNGroupInfoAfterPing(Business.Connection connection)
		{
			return VPNManager.AddVPNGroupInfoAfterPing(connection);
		}

		public void ApplyInheritedVPN(Business.Connection connection)
		{
			VPNManager.ApplyInheritedVPN(connection);
		}

		/// <summary>
		/// forceClose defaults to false and is passed through as given, so callers that omit it get
		/// the manager's non-forced behaviour.
		/// </summary>
		public bool CloseVPN(Business.Connection connection, bool forceClose = false)
		{
			return VPNManager.CloseVPN(connection, forceClose);
		}

		public Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor Find(VPNApplication connectionType, string connectionSubType)
		{
			return VPNManager.Find(connectionType, connectionSubType);
		}

		public String[] GetAllVPNGroupName(Business.Connection[] connections)
		{
			return VPNManager.GetAllVPNGroupName(connections);
		}

		public Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors.VPNTypeDescriptor GetInheritedVPNDescriptor(Business.Connection connection, bool isApplicationInherited, bool isConnectModeInherited, Business.VPNTypeDescriptors.VPNTypeDescriptor originalTypeDescriptor)
		{
			return VPNManager.GetInheritedVPNDescriptor(connection, isApplicationInherited, isConnectModeInherited, originalTypeDescriptor);
		}

		/// <summary>
		/// When inheritedGroups or engine are omitted they reach the manager as null, and any
		/// lookup to replace them happens there; the credential variant below follows the same
		/// rule.
		/// </summary>
		public Daldevel.RemoteDesktopManager.Business.Connection GetInheritedVPNConnection(Business.Connection connection, Business.Connection[] inheritedGroups = null, RemoteDesktopManager.Managers.ConnectionEngine engine = null)
		{
			return VPNManager.GetInheritedVPNConnection(connection, inheritedGroups, engine);
		}

		public Daldevel.RemoteDesktopManager.Business.Connection GetInheritedVPNCredentialConnection(Business.Connection connection, Business.Connection[] inheritedGroups = null, RemoteDesktopManager.Managers.ConnectionEngine engine = null)
		{
			return VPNManager.GetInheritedVPNCredentialConnection(connection, inheritedGroups, engine);
		}

		public VPNMode GetInheritedVPNMode(Business.Connection connection)
		{
			return VPNManager.GetInheritedVPNMode(connection);
		}

		public Business.OpenedConnection[] GetOpenedConnections()
		{
			return VPNManager.GetOpenedConnections();
		}

		public bool IsExcludedType(Business.VPNTypeDescriptors.VPNTypeDescriptor vpnTypeDescriptor)
		{
			return true;
		}

		public bool IsLinkableVPN(Business.Connection connection, VPNApplication? application = null)
		{
			return false;
		}

		public bool IsOpened(Business.Connection connection)
		{
			return VPNManager.IsOpened(connection);
		}

		/// <summary>
		/// A null parameter is forwarded as null when the caller omits it.
		/// </summary>
		public Business.VpnResult OpenVPN(Business.Connection connection, Business.OpenConnectionParameter parameter = null)
		{
			return VPNManager.OpenVPN(connection, parameter);
		}

		/// <summary>
		/// Always passes null as the manager's second argument, so callers of this service can
		/// supply only the wait time.
		/// </summary>
		public void ShowWaitVPN(int waitTime)
		{
			VPNManager.ShowWaitVPN(waitTime, null);
		}

		public Business.IsOnlineParameter ToVPNIsOnlineParameter(Business.Connection connection)
		{
			return VPNManager.ToVPNIsOnlineParameter(connection);
		}
	}
}
