/*
 * Declares the document-type contract that is resolved from the service container. It builds on
 * the generic connection-type service for DocumentConnectionType and DocumentTypeDescriptor. A
 * connection or a file name maps to a descriptor, a document type, a filter array or a type ID.
 * Other members export a connection's document as bytes or as strings, or prepare it and return a
 * string.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using System;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ServiceStack.DocumentTypeService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IDocumentTypeService : IBaseConnectionTypeService<DocumentConnectionType, DocumentTypeDescriptor>
    {
        byte[] ExportDocumentToBytes(Connection connection);
        string ExportDocumentToText(Connection connection);
        string ExportDocumentToString(Connection connection);
        /// <summary>
        /// Descriptors can be found in two ways: by a file name string or by a connection. Both
        /// return the same descriptor type.
        /// </summary>
        DocumentTypeDescriptor Find(string fileName);
        DocumentTypeDescriptor Find(Connection connection);
        DocumentConnectionType GetDocumentTypeFromExtension(string fileName);
        /// <summary>
        /// The filter is available from an explicit type and subtype pair or directly from a
        /// connection.
        /// </summary>
        string[] GetFilter(DocumentConnectionType documentConnectionType, string connectionSubType);
        string[] GetFilter(Connection connection);
        string GetTypeID(DocumentConnectionType connectionType, string connectionSubType);
        bool IsEditor(Connection connection);
        bool IsEmbeddedDataInAttachment(Connection connection);
        /// <summary>
        /// When tempDocumentReadOnly is omitted it is true.
        /// </summary>
        string PrepareDocument(Connection connection, bool tempDocumentReadOnly = true);
        void SetReadOnlyStateOnOpen(Connection connection, string filename, OpenConnectionMode openConnectionMode);
    }
}
