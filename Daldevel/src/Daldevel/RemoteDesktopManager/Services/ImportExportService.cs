/*
 * Exposes import and export of connections through both IImportExportService and
 * IBusinessImportExportService, with one forwarding method per operation to the static
 * ImportExportManager. The formats covered are CSV, HTML, XML, RDP text, the RDM export format and
 * data-source files. A few wrappers fill manager parameters with fixed values that callers of this
 * class cannot change; otherwise arguments and results pass through unchanged.
 */
using Android.Content.Res;

using Newtonsoft.Json.Linq;

using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ImportExportService : IImportExportService, IBusinessImportExportService
    {
        public string ServiceName => "ImportExportService";

        /// <summary>
        /// Builds a Connection from RDP file text held in memory. WriteToRDP at the end of this
        /// class goes the other way and returns RDP text for a connection.
        /// </summary>
        public Connection BuildRDPConnection(string rdpContent, bool applyRDMDefaultOptions)
        {
            return RemoteDesktopManager.Managers.ImportExportManager.BuildRDPConnection(rdpContent, applyRDMDefaultOptions);
        }

        /// <summary>
        /// Returns the deserialized RDMExport without importing it; passing that object to the
        /// ImportFromRDMFile overload that takes an RDMExport completes the import. masterkey
        /// defaults to null.
        /// </summary>
        public RDMExport DeserializeRDMFile(string fileName, string masterkey = null)
        {
            return RemoteDesktopManager.Managers.ImportExportManager.DeserializeRDMFile(fileName, masterkey);
        }

        public byte[] GetFileBytes(string fileName)
        {
            return RemoteDesktopManager.Managers.ImportExportManager.GetFileBytes(fileName);
        }
        
        public string ExistList(string computer, string ip)
        {
            return RemoteDesktopManager.Managers.ImportExportManager.ExistList(computer, ip);
        }

        public void ExportConnectionToCsvFile(IEnumerable<Connection> connections, string fileName, string password)
        {
            RemoteDesktopManager.Managers.ImportExportManager.ExportConnectionToCsvFile(connections, fileName, password);
        }

        /// <summary>
        /// Adds a fixed true as the fourth manager argument, ahead of isIncludeCreationMetadata, so
        /// this path always passes true there.
        /// </summary>
        public void ExportConnectionToHtmlFile(Connection[] connections, string fileName, string password, bool isIncludeCreationMetadata)
        {
            RemoteDesktopManager.Managers.ImportExportManager.ExportConnectionToHtmlFile(connections, fileName, password, true, isIncludeCreationMetadata);
        }

        public void ExportConnectionToXmlFile(Connection[] connections, string fileName, string password)
        {
            RemoteDesktopManager.Managers.ImportExportManager.ExportConnectionToXmlFile(connections, fileName, password);
        }

        public bool ExportDataSource(string fileName, Business.DataSources.BaseConnectionDataSource dataSource)
        {
            return RemoteDesktopManager.Managers.ImportExportManager.ExportDataSource(fileName, dataSource);
        }

        public void ExportToCsvFile(string fileName, Connection[] connections, bool includeDetails)
        {
            RemoteDesktopManager.Managers.ImportExportManager.ExportToCsvFile(fileName, connections, includeDetails);
        }

        public void ExportToRDMFile(string fileName, Connection[] connections, RemoteDesktopManager.Managers.ConnectionExportSettings exportSettings, RemoteDesktopManager.Managers.ConnectionEngine engine = null)
        {
            // Inserts a fixed true between the export settings and the engine. engine defaults to
            // null and is forwarded as given.
            RemoteDesktopManager.Managers.ImportExportManager.ExportToRDMFile(fileName, connections, exportSettings, true, engine);
        }

        public string ExportToRDMString(Connection[] connections, RemoteDesktopManager.Managers.ConnectionExportSettings connectionExportSettings, bool showWaitProgress = true)
        {
            // Forwards showWaitProgress, which defaults to true, and then supplies null and true
            // for the manager's two trailing parameters.
            return RemoteDesktopManager.Managers.ImportExportManager.ExportToRDMString(connections, connectionExportSettings, showWaitProgress, null, true);
        }

        public void ExportToRDPFile(Connection connection, string fileName, OpenConnectionMode openConnectionMode)
        {
            RemoteDesktopManager.Managers.ImportExportManager.ExportToRDPFile(connection, fileName, openConnectionMode);
        }

        public Business.DataSources.BaseConnectionDataSource[] ImportDataSource(string fileName)
        {
            return RemoteDesktopManager.Managers.ImportExportManager.ImportDataSource(fileName);
        }

        /// <summary>
        /// File-name overload, where the manager reads the file itself. currentGroup and the
        /// optional parameters object are passed straight through.
        /// </summary>
        public RemoteDesktopManager.Managers.ImportResult ImportFromRDMFile(string currentGroup, string fileName, Business.ImportParameter parameters = null)
        {
           return RemoteDesktopManager.Managers.ImportExportManager.ImportFromRDMFile(currentGroup, fileName, parameters);
        }

        /// <summary>
        /// Overload for an export already in memory, such as one returned by DeserializeRDMFile.
        /// callBeforeImportFromFile defaults to true and is forwarded unchanged.
        /// </summary>
        public RemoteDesktopManager.Managers.ImportResult ImportFromRDMFile(string currentGroup, RDMExport export, bool callBeforeImportFromFile = true, Business.ImportParameter parameters = null)
        {
            return RemoteDesktopManager.Managers.ImportExportManager.ImportFromRDMFile(currentGroup, export, callBeforeImportFromFile, parameters);
        }

        /// <summary>
        /// Takes both an existing Connection and raw RDP bytes, and returns the manager's bool
        /// instead of a new Connection as BuildRDPConnection does.
        /// </summary>
        public bool ImportFromRDPBytes(Connection connection, byte[] bytes)
        {
            return RemoteDesktopManager.Managers.ImportExportManager.ImportFromRDPBytes(connection, bytes);
        }

        public void ImportOrLinkFiles(IEnumerable<string> fileNames, bool silent, string currentGroup)
        {
            RemoteDesktopManager.Managers.ImportExportManager.ImportOrLinkFiles(fileNames, currentGroup);
        }

        public Connection[] ReadConnectionsFromRDMFile(string fileName, string masterkey = null)
        {
            return RemoteDesktopManager.Managers.ImportExportManager.ReadConnectionsFromRDMFile(fileName, masterkey);
        }

        /// <summary>
        /// Takes the master key as a parameter, the same kind of value that DeserializeRDMFile and
        /// ReadConnectionsFromRDMFile accept as masterkey.
        /// </summary>
        public string Unprotect(string content, string masterKey)
        {
            return RemoteDesktopManager.Managers.ImportExportManager.Unprotect(content, masterKey);
        }

        public string WriteToRDP(Connection connection, OpenConnectionMode openConnectionMode)
        {
            return RemoteDesktopManager.Managers.ImportExportManager.WriteToRDP(connection, openConnectionMode);
        }
    }
}
