using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System;

namespace Daldevel.RemoteDesktopManager.Services.ServiceStack
{
	/// <summary>
	/// Stateless wrapper over DocumentTypeManager; every member forwards with its arguments
	/// unchanged.
	/// </summary>
	public class DocumentTypeService : IDocumentTypeService
	{
		#region Properties

		/// <summary>
		/// Returns the settings of all the connection types indexed in RDM.
		/// </summary>		
		public DocumentTypeDescriptor[] Descriptors => DocumentTypeManager.Descriptors;

		/// <summary>
		/// The non-generic interface view returns the same array, upcast with no copy or
		/// conversion.
		/// </summary>
		IConnectionTypeDescriptor[] IBaseConnectionTypeService.Descriptors => Descriptors;

		/// <summary>
		/// Gets the service name
		/// </summary>
		public string ServiceName => nameof(DocumentTypeService);

		#endregion Properties

		#region Methods

		/// <summary>
		/// Three export forms exist; bytes, text and string each call a separate manager method, so
		/// they are not interchangeable.
		/// </summary>
		public byte[] ExportDocumentToBytes(Connection connection)
		{
			return DocumentTypeManager.ExportDocumentToBytes(connection);
		}

		public string ExportDocumentToText(Connection connection)
		{
			return DocumentTypeManager.ExportDocumentToText(connection);
		}

		public string ExportDocumentToString(Connection connection)
		{
			return DocumentTypeManager.ExportDocumentToString(connection);
		}

		/// <summary>
		/// Finds the correct document type based on the filename specified.
		/// </summary>
		/// <remarks>
		/// This method never returns <code>null</code>. If no document type exists
		/// assigned to the specified connection, the default document type
		/// <see cref="DocumentEmptyDescriptor"/> is returned.
		/// </remarks>
		/// <param name="fileName">The file name whose document type is required.</param>
		/// <returns>The <see cref="global::Daldevel.RemoteDesktopManager.Business.DocumentTypeDescriptor"/> descriptor object that represents
		/// the document type.</returns>
		public DocumentTypeDescriptor Find(string fileName)
		{
			// Looks up by file name rather than by connection; see GetDocumentTypeFromExtension
			// for how unknown extensions are reported.
			return DocumentTypeManager.Find(fileName);
		}

		/// <summary>
		/// Finds the correct document type for the specified connection.
		/// </summary>
		/// <remarks>
		/// This method never returns <code>null</code>. If no document type has been
		/// assigned to the specified connection, the default document type
		/// <see cref="DocumentEmptyDescriptor"/> is returned.
		/// </remarks>
		/// <param name="connection">The connection whose document type is required.</param>
		/// <returns>The <see cref="global::Daldevel.RemoteDesktopManager.Business.DocumentTypeDescriptor"/> descriptor 
		/// object that represents the document type.</returns>
		public DocumentTypeDescriptor Find(Connection connection)
		{
			return DocumentTypeManager.Find(connection);
		}

		/// <summary>
		/// Finds the document type descriptor based on the connection type and connection sub-type specified.
		/// </summary>
		/// <param name="connectionType">The connection type whose connection type descriptor is required.</param>
		/// <param name="connectionSubType">The connection sub-type whose connection type descriptor is required.</param>
		/// <returns>The connection type descriptor object that represents
		/// the connection type.</returns>
		/// <exception cref="InvalidOperationException">A document type descriptor object is not associated to the specified
		/// connection type and connection sub-type.</exception>
		public DocumentTypeDescriptor Find(DocumentConnectionType connectionType, string connectionSubType)
		{
			// Unlike the other Find overloads, this one can throw when no descriptor is registered
			// for the type and sub-type pair.
			return DocumentTypeManager.Find(connectionType, connectionSubType);
		}

		/// <summary>
		/// Tries to get the document type from the extension of the specified connection.
		/// </summary>
		/// <param name="fileName">The file name whose document type is required.</param>
		/// <returns>DocumentConnectionType: return DocumentConnectionType.Empty for unknown extension and DocumentConnectionType.Undefined if the type is not in RDM enum</returns>				
		public DocumentConnectionType GetDocumentTypeFromExtension(string fileName)
		{
			// Empty and Undefined mean different things: an unknown extension versus a type
			// outside the enum.
			return DocumentTypeManager.GetDocumentTypeFromExtension(fileName);
		}

		/// <summary>
		/// Gets the filter associated to the specified connection type and connection subtype.
		/// </summary>
		/// <param name="documentConnectionType">The connection type.</param>
		/// <param name="connectionSubType">The connection subtype.</param>
		/// <exception cref="FormatException">An error occured while parsing the filter.</exception>
		/// <exception cref="InvalidOperationException">A connection type descriptor object is not associated to the specified
		/// connection type and connection sub-type.</exception>
		public string[] GetFilter(DocumentConnectionType documentConnectionType, string connectionSubType)
		{
			// Can throw FormatException when the stored filter string cannot be parsed, as well as
			// InvalidOperationException.
			return DocumentTypeManager.GetFilter(documentConnectionType, connectionSubType);
		}

		/// <summary>
		/// Gets the filter associated to the specified connection type and connection subtype.
		/// </summary>
		/// <param name="connection">The connection to process.</param>
		/// <exception cref="FormatException">An error occured while parsing the filter.</exception>
		/// <exception cref="InvalidOperationException">A connection type descriptor object is not associated to the specified
		/// connection type and connection sub-type.</exception>
		public string[] GetFilter(Connection connection)
		{
			return DocumentTypeManager.GetFilter(connection);
		}

		/// <summary>
		/// Retrieves the ID of the connection type descriptor associated to the specified connection type and connection sub-type.
		/// </summary>
		/// <param name="connectionType">The connection type who's type ID is required.</param>
		/// <param name="connectionSubType">The connection sub-type who's type ID is required.</param>
		/// <returns>The type ID associated to the specified connection type and sub-type.</returns>
		public string GetTypeID(DocumentConnectionType connectionType, string connectionSubType)
		{
			return DocumentTypeManager.GetTypeID(connectionType, connectionSubType);
		}

		public bool IsEditor(Connection connection)
		{
			return DocumentTypeManager.IsEditor(connection);
		}

		public bool IsEmbeddedDataInAttachment(Connection connection)
		{
			return DocumentTypeManager.IsEmbeddedDataInAttachment(connection);
		}

		public string PrepareDocument(Connection connection, bool tempDocumentReadOnly = true)
		{
			// tempDocumentReadOnly defaults to true, so the prepared file is read-only unless the
			// caller asks otherwise.
			return DocumentTypeManager.PrepareDocument(connection, tempDocumentReadOnly);
		}

		/// <summary>
		/// Sets read only state according to mode to open the document and current connection file 
		/// </summary>
		/// <param name="connection">The connection</param>
		/// <param name="filename">Path to the temp file</param>
		/// <param name="openConnectionMode">OpenConnectionMode</param>
		public void SetReadOnlyStateOnOpen(Connection connection, string filename, OpenConnectionMode openConnectionMode)
		{
			// filename is the prepared temp file path, typically the one returned by
			// PrepareDocument.
			DocumentTypeManager.SetReadOnlyStateOnOpen(connection, filename, openConnectionMode);
		}

		#endregion Methods
	}
}
