/*
 * Covers RDP content and files, RDM export files read with an optional master key, CSV, HTML and
 * XML exports of entries, raw file bytes, and data-source files. Callers reach these through the
 * interface, so the defaults declared here are the ones they get.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Business part of <see cref="ImportExportService"/>: reading, writing and converting entries and
    /// data-source files without any prompt.
    /// </summary>
    public interface IBusinessImportExportService : IService
    {
        Connection BuildRDPConnection(string rdpContent, bool applyRDMDefaultOptions);
        /// <summary>
        /// masterkey defaults to null here and in ReadConnectionsFromRDMFile, so a call may leave
        /// it out.
        /// </summary>
        RDMExport DeserializeRDMFile(string fileName, string masterkey = null);
        byte[] GetFileBytes(string fileName);
        string ExistList(string computer, string ip);
        void ExportConnectionToCsvFile(IEnumerable<Connection> connections, string fileName, string password);
        void ExportConnectionToHtmlFile(Connection[] connections, string fileName, string password, bool isIncludeCreationMetadata);
        void ExportConnectionToXmlFile(Connection[] connections, string fileName, string password);
        bool ExportDataSource(string fileName, Business.DataSources.BaseConnectionDataSource dataSource);
        void ExportToCsvFile(string fileName, Connection[] connections, bool includeDetails);
        /// <summary>
        /// engine defaults to null, so callers can omit it.
        /// </summary>
        void ExportToRDMFile(string fileName, Connection[] connections, ConnectionExportSettings exportSettings, ConnectionEngine engine = null);
        /// <summary>
        /// ExportToRDPFile and WriteToRDP both take an OpenConnectionMode with the entry;
        /// WriteToRDP returns the content as a string instead of writing to a named file.
        /// </summary>
        void ExportToRDPFile(Connection connection, string fileName, OpenConnectionMode openConnectionMode);
        Business.DataSources.BaseConnectionDataSource[] ImportDataSource(string fileName);
        bool ImportFromRDPBytes(Connection connection, byte[] bytes);
        Connection[] ReadConnectionsFromRDMFile(string fileName, string masterkey = null);
        string Unprotect(string content, string masterKey);
        string WriteToRDP(Connection connection, OpenConnectionMode openConnectionMode);
    }
}
