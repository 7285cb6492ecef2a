using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	/// <summary>
	/// Every member forwards to CredentialTypeManager, so behaviour, nulls and exceptions come from
	/// there and this class holds no state of its own.
	/// </summary>
	public class CredentialTypeService : IBaseConnectionTypeService<CredentialResolverConnectionType, Business.CredentialResolverConnectionTypeDescriptor>
	{
		#region Properties

		public string ServiceName => nameof(CredentialTypeService);

		/// <summary>
		/// Returns the settings of all the connection types indexed in RDM.
		/// </summary>
		public Business.IConnectionTypeDescriptor[] Descriptors => CredentialTypeManager.Descriptors;

		/// <summary>
		/// The explicit interface view casts the shared descriptor array, so it throws
		/// InvalidCastException unless CredentialTypeManager.Descriptors is really a
		/// CredentialResolverConnectionTypeDescriptor array.
		/// </summary>
		Business.CredentialResolverConnectionTypeDescriptor[] IBaseConnectionTypeService<CredentialResolverConnectionType, Business.CredentialResolverConnectionTypeDescriptor>.Descriptors => (Business.CredentialResolverConnectionTypeDescriptor[])Descriptors;

		#endregion //Properties

		#region Methods

		/// <summary>
		/// Apply credential entry properties to the specified connection. This method set <see cref="Business.Connection"/> SelectedCredentials.
		/// </summary>
		public void ApplyCredentialEntry(Business.Connection credential, Business.Connection currentConnection)
		{
			// The credential comes first and the target connection second; swapping them applies
			// the wrong entry's values.
			CredentialTypeManager.ApplyCredentialEntry(credential, currentConnection);
		}

		/// <summary>
		/// Brows the dynamic value
		/// </summary>
		public Business.CredentialDynamicParameterBrowseResult BrowseDynamicValue(Business.Connection connection, Business.Connection credential, string credentialDynamicValue, string credentialDynamicDescription)
		{
			// The dynamic value and its description are passed through unchanged, so any
			// validation happens in the manager.
			return CredentialTypeManager.BrowseDynamicValue(connection, credential, credentialDynamicValue, credentialDynamicDescription);
		}

		/// <summary>
		/// Finds the correct credential type for the specified connection.
		/// </summary>
		/// <remarks>
		/// This method never returns <code>null</code>. If no credential type has been
		/// assigned to the specified connection, the default credential type
		/// <see cref="Daldevel.RemoteDesktopManager.Business.CredentialResolverEmptyDescriptor"/> is returned.
		/// </remarks>
		/// <param name="connection">The connection whose credential type is required.</param>
		/// <returns>The <see cref="global::Daldevel.RemoteDesktopManager.Business.CredentialResolverConnectionTypeDescriptor"/> descriptor object that represents
		/// the credential type.</returns>
		public Business.CredentialResolverConnectionTypeDescriptor Find(Business.Connection connection)
		{
			return CredentialTypeManager.Find(connection);
		}

		/// <summary>
		/// Finds the credential type descriptor based on the connection type and connection sub-type specified.
		/// </summary>
		/// <param name="connectionType">The connection type whose connection type descriptor is required.</param>
		/// <param name="connectionSubType">The connection sub-type whose connection type descriptor is required.</param>
		/// <returns>The connection type descriptor object that represents
		/// the connection type.</returns>
		/// <exception cref="InvalidOperationException">A connection type descriptor object is not associated to the specified
		/// connection type and connection sub-type.</exception>
		public Business.CredentialResolverConnectionTypeDescriptor Find(CredentialResolverConnectionType connectionType, string connectionSubType)
		{
			return CredentialTypeManager.Find(connectionType, connectionSubType);
		}

		/// <summary>
		/// Gets the credential connection associated to the specified connection. If credential type informations
		/// are stored directly in the specified connection parameter, a new <see cref="Business.Connection"/> containing
		/// those informations is returned. If the specified connection is inheriting its credential type informations
		/// from a parent connection, a connection representing the parent connection containing all the informations
		/// is returned. If there are multiple levels of inheritance, the connection returned corresponds to the first
		/// level that is actually preparing credentials.
		/// </summary>
		/// <param name="connection">The connection whose credential connection is required.</param>
		/// <param name="credentialConnectionID">The ID of the credential connection if the credential method is <see cref="CredentialMethod.Connection"/></param>
		/// <param name="credentialResolveMode">Credential resolving mode</param>
		/// <returns>A connection describing the credential connection.</returns>
		public global::RemoteDesktopManager.AddOn.CredentialInfo GetCredentialResolved(Business.Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, CredentialResolveMode credentialResolveMode = CredentialResolveMode.ShowWindow)
		{
			// The default mode is ShowWindow, so a caller that needs no UI has to pass a different
			// mode explicitly.
			return CredentialTypeManager.GetCredentialResolved(connection, credentialConnectionID, destination, credentialResolveMode);
		}

		/// <summary>
		/// Passes null and false for the manager's extra arguments, so callers cannot choose those
		/// options through this service.
		/// </summary>
		public Business.Connection GetInheritedCredentialConnection(Business.Connection childConnection)
		{
			return CredentialTypeManager.GetInheritedCredentialConnection(childConnection, null, false);
		}

		/// <summary>
		/// Retrieves the ID of the connection type descriptor associated to the specified connection type and connection sub-type.
		/// </summary>
		/// <param name="connectionType">The connection type who's type ID is required.</param>
		/// <param name="connectionSubType">The connection sub-type who's type ID is required.</param>
		/// <returns>The type ID associated to the specified connection type and sub-type.</returns>
		public string GetTypeID(CredentialResolverConnectionType connectionType, string connectionSubType)
		{
			return CredentialTypeManager.GetTypeID(connectionType, connectionSubType);
		}

		/// <summary>
		/// Fill the connection with the specified credentials if necessary.
		/// </summary>
		/// <param name="connection">The connection to process.</param>
		/// <param name="credentialConnectionID">The ID of the credential connection if the credential method is <see cref="CredentialMethod.Connection"/></param>
		/// <param name="credentialResolveMode">Credential resolving mode</param>
		public void PrepareCredentials(Business.Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination, string privateVaultSearchString = null, CredentialResolveMode credentialResolveMode = CredentialResolveMode.ShowWindow)
		{
			// privateVaultSearchString defaults to null and sits before the mode, so a caller that
			// sets only the mode has to use a named argument.
			CredentialTypeManager.PrepareCredentials(connection, credentialConnectionID, destination, privateVaultSearchString, credentialResolveMode);
		}

		/// <summary>
		/// Fill the domain of the specified connection with the credentials in inherited connection.
		/// </summary>
		/// <param name="connection">The connection to process.</param>
		/// <param name="credentialConnectionID">The ID of the credential connection if the credential method is <see cref="CredentialMethod.Connection"/></param>
		public void PrepareCredentialsDomainOnly(Business.Connection connection, string credentialConnectionID, CredentialRepositoryDestination destination)
		{
			// Unlike PrepareCredentials, this takes no resolve mode or vault search string.
			CredentialTypeManager.PrepareCredentialsDomainOnly(connection, credentialConnectionID, destination);
		}

		/// <summary>
		/// Return true the type is private vault or undefined
		/// </summary>
		public bool SupportCredentialDynamicValue(string credentialConnectionId, bool isPrivateVault = false)
		{
			return CredentialTypeManager.SupportCredentialDynamicValue(credentialConnectionId, isPrivateVault);
		}

		#endregion //Methods
	}
}
