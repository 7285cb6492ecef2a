/*
 * Turns RDP files and linked file references into connections in the current engine's data source,
 * collects the connections that exported entries refer to, fills CSV rows for data-entry
 * connections, and writes connections back out as RDP files. ImportOrLinkFiles splits the incoming
 * file names, builds connections from them, stamps each with the engine's repository and passes
 * one combined array to SaveImportedConnections. ExportRelatedConnections adds to the caller's
 * list in place, so the list it receives is also its result. RDP text is read from bytes, a string
 * or a file, and failures are caught and reported or logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Data;
using RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ImportExportManager
    {
        #region Import

        /// <summary>
        /// Import or link multiple files
        /// </summary>
        public static bool ImportOrLinkFiles(IEnumerable<string> fileNames, string currentGroup, bool? forcelinkRDP = null, string specifiedGroup = null, ConnectionEngine engine = null)
        {
            // A null engine means the engine currently shown in the UI is used.
            var currentEngine = engine ?? EngineCurrencyManager.CurrentUIEngine;

            if (!currentEngine.DataSource.IsReady || fileNames == null)
                return false;

            if (currentEngine.DataSource?.IsExpired == true)
            {
                UIManager.ShowExpiredSubscriptionMessage();
                return false;
            }

            // SplitImportOrLinkFiles sorts the names into files to import and files to link, with
            // forcelinkRDP passed through; a false result stops the import before anything is
            // read.
            if (!SplitImportOrLinkFiles(fileNames, out var rdpFiles, out var linkedRdpFiles, forcelinkRDP))
                return false;

            var importFile = GetConnectionFiles(rdpFiles, currentGroup, specifiedGroup);
            var linkConnections = GetLinkedConnectionFiles(linkedRdpFiles, currentGroup);

            // Because && binds tighter than ||, this stops only when both results are null or both
            // are empty. A mix, such as no imported connections and an empty link array, falls
            // through and saves an empty array.
            if (importFile.Connections == null && linkConnections == null || importFile.Connections?.Length == 0 && linkConnections?.Length == 0)
                return false;
            
            var list = new List<Connection>();
            var currentRepository = currentEngine.RepositoryID;
            // While the global connection manager is current, connections of unsupported types are
            // dropped from both sources. Otherwise every connection is kept.
            if (GlobalConnectionManager.IsCurrent)
            {
                foreach (var connection in importFile.Connections ?? Enumerable.Empty<Connection>())
                {
                    if (GlobalConnectionManager.IsConnectionTypeSupported(connection))
                    {
                        // Each kept connection is moved to the current engine's repository before
                        // saving, whatever repository it was read with.
                        connection.RepositoryID = currentRepository;
                        list.Add(connection);
                    }
                }
                foreach (var connection in linkConnections ?? Enumerable.Empty<Connection>())
                {
                    if (GlobalConnectionManager.IsConnectionTypeSupported(connection))
                    {
                        connection.RepositoryID = currentRepository;
                        list.Add(connection);
                    }
                }
            }
            else
            {
                foreach (var connection in importFile.Connections ?? Enumerable.Empty<Connection>())
                {
                    connection.RepositoryID = currentRepository;
                    list.Add(connection);
                }
                foreach (var connection in linkConnections ?? Enumerable.Empty<Connection>())
                {
                    connection.RepositoryID = currentRepository;
                    list.Add(connection);
                }
            }

            // Linked connections are merged into importFile, so both kinds are saved by a single
            // SaveImportedConnections call.
            importFile.Connections = list.ToArray();

            SaveImportedConnections(importFile);

            return true;
        }

        #endregion
        
        #region Addons
        /// <summary>
        /// Null add-ons and add-ons with an empty AddOnID are ignored. No duplicate check is made
        /// here.
        /// </summary>
        public static void RegisterAddOn(ISessionImportAddOn sessionImportAddOn, bool isAddOn)
        {
            if (sessionImportAddOn == null || sessionImportAddOn.AddOnID == Guid.Empty)
                return;

            sessionImportAddOns.Add(sessionImportAddOn);

        }

        #endregion

        #region  Export
        internal static void ExportRelatedConnections(List<Connection> list, List<Connection> subConnections, bool includeCredentials = true)
        {
            if (list == null)
                return;

            // Iterates a snapshot because the loop body appends to the list, and a List changed
            // during foreach throws. Entries added in this pass are not walked by this loop.
            foreach (var connection in list.ToArray())
            {
                AddLinkedConnection(connection.CredentialConnectionID, list, includeCredentials);
                AddLinkedConnection(connection.RDP.GatewayCredentialConnectionID, list, includeCredentials);
                AddLinkedConnection(connection.DataEntry.CredentialConnectionID, list, includeCredentials);
                AddLinkedConnection(connection.Tools.CredentialConnectionID, list, includeCredentials);
                AddLinkedConnection(connection.RunAsConnection.CredentialConnectionID, list, includeCredentials);

                var existingSessionID = connection.VPN.ExistingSessionID;
                if (!string.IsNullOrEmpty(existingSessionID))
                {
                    // The VPN setting stores the ID of another session, resolved through the data
                    // source engine rather than the list.
                    var con = EngineCurrencyManager.DataSourceEngine.FindConnection(existingSessionID);
                    // The ID check keeps a VPN connection that is already exported, or referenced
                    // by several entries, from being added twice.
                    if (con != null && !list.Exists(item => item.ID == con.ID))
                    {
                        // A clone is added, so clearing credentials for export does not touch the
                        // stored connection.
                        var clone = con.Clone(true, true);
                        list.Add(clone);
                        if (!includeCredentials)
                            ClearCredentials(clone);

                        // The credential lookup uses the original connection's credential ID,
                        // which the clone is expected to share.
                        AddLinkedConnection(con.CredentialConnectionID, list, includeCredentials); // Add the linked credential of the VPN connection
                    }
                }
            }
        }
        
      
        /// <summary>
        /// Each data-entry connection type is looked up as a descriptor. Alarm, other and door-code
        /// types write one fresh row per value set, each starting with the connection's base
        /// columns. Every other type fills the row passed in, using rowCount as the value index.
        /// </summary>
        private static void FillCsvExportDataForDataEntry(Connection c, Csv csv, List<string> mappings, Dictionary<DataEntryConnectionTypeDescriptor, string[]> dataEntryConnectionTypeDescriptors, int rowCount, CsvRow csvRow)
        {
            var connection = c;
            c.DataEntry.ConnectionTypes.ForEach(connectionType =>
            {
                var dataEntryConnectionTypeDescriptor = DataEntryConnectionTypeManager.Find(connectionType.DataEntryConnectionType, connectionType.SubConnectionType);
                if (dataEntryConnectionTypeDescriptor is DataEntryAlarmConnectionTypeDescriptor || 
                    dataEntryConnectionTypeDescriptor is DataEntryOtherConnectionTypeDescriptor || 
                    dataEntryConnectionTypeDescriptor is DataEntryDoorCodeConnectionTypeDescriptor)
                {
                    // When the connection has only this one type, the row already added for it is
                    // removed, because the per-value rows below take its place.
                    if(connection.DataEntry.ConnectionTypes.Count == 1)
                        csv.DeleteLastRow();
                    
                    var count = GetCsvRowCount(connection, dataEntryConnectionTypeDescriptor);
                    for (var i = 0; i < count; i++)
                    {
                        var csvAlarmRow = new CsvRow(mappings.Count);
                        AddBaseCSVRow(connection, csvAlarmRow, csv);

                        var listData = dataEntryConnectionTypeDescriptor.GetCsvValues(connection, i);
                        // Returning here leaves only the lambda for the current connection type,
                        // so its remaining rows are skipped and the next type is still processed.
                        if (listData == null)
                            return;
                        // The descriptor must be a key in dataEntryConnectionTypeDescriptors, or
                        // the indexer throws.
                        AssignColumnValues(dataEntryConnectionTypeDescriptors[dataEntryConnectionTypeDescriptor], mappings, listData, csvAlarmRow);
                    }
                }
                else
                {
                    if (dataEntryConnectionTypeDescriptor == null)
                        return;

                    var listData = dataEntryConnectionTypeDescriptor.GetCsvValues(connection, rowCount);
                    if (listData == null)
                        return;

                    AssignColumnValues(dataEntryConnectionTypeDescriptors[dataEntryConnectionTypeDescriptor], mappings, listData, csvRow);
                }
            });
        }

        /// <summary>
        /// Credential resolver connections take their row count from their credential type, or 0 if
        /// none is found. Otherwise the descriptor decides, and 1 is the default with no
        /// descriptor.
        /// </summary>
        private static int GetCsvRowCount(Connection connection, DataEntryConnectionTypeDescriptor dataEntryConnectionTypeDescriptor = null)
        {
            if (connection.ConnectionType == ConnectionType.CredentialResolver)
            {
                var credentialResolverconnectionType = CredentialTypeManager.Find(connection, null);
                if(credentialResolverconnectionType != null)
                    return credentialResolverconnectionType.GetCsvRowCount(connection);
                
                return 0;
            }

            if(dataEntryConnectionTypeDescriptor != null)
                return dataEntryConnectionTypeDescriptor.GetCsvRowCount(connection);

            return 1;
        }

        /// <summary>
        /// Returns null when the master key prompt is canceled, so callers must handle a missing
        /// key.
        /// </summary>
        private static string GetMasterKey()
        {
            var result = UIService.ShowXmlMasteyKeyLogin();
            if (result.Canceled)
                return null;
            return result.MasterKey;
        }
         #endregion Export
        
        #region Export
        /// <summary>
        /// Passwords and sensitive values are resolved for all connections before any content is
        /// written. fileNames is indexed in parallel with connections and needs at least as many
        /// entries.
        /// </summary>
        public static void ExportToRDPFile(Connection[] connections, List<string> fileNames, OpenConnectionMode openConnectionMode)
        {
            ActionManager.ResolveSensitivesAndPasswords(connections);

            for (int i = 0; i < connections.Length; i++)
            {
                var content = WriteToRDP(connections[i], openConnectionMode);
                var fileName = fileNames[i];
                var namePart = FileUtils.GetFileNameWithoutExtension(fileName);
                var extensionPart = FileUtils.GetExtension(fileName);
                var maxLoop = 0;
                // If "host.rdp" exists, the candidates "host (1).rdp", "host (2).rdp" and so on
                // are tried in the same folder. After "host (99).rdp" the loop stops and that name
                // is written even if it exists.
                while (File.Exists(fileName))
                {
                    maxLoop += 1;
                    if (maxLoop > 99)
                        break;
                    fileName = FileUtils.Combine(FileUtils.GetDirectoryName(fileName), $"{namePart} ({maxLoop}){extensionPart}");
                }

                // Encoding.Unicode writes UTF-16 little-endian text.
                File.WriteAllText(FileManager.GetFullPath(fileName), content, Encoding.Unicode);
            }
        }

        /// <summary>
        /// Unlike the batch overload, this one neither renames on collision nor resolves sensitive
        /// values before writing.
        /// </summary>
        public static void ExportToRDPFile(Connection connection, string fileName, OpenConnectionMode openConnectionMode)
        {
            var content = WriteToRDP(connection, openConnectionMode);
            File.WriteAllText(FileManager.GetFullPath(fileName), content, Encoding.Unicode);
        }

        #endregion
        #region Import

        public static bool ImportFromRDPBytes(Connection connection, byte[] bytes)
        {
            try
            {
                // The bytes are decoded as UTF-8. Any failure, including null bytes or a parse
                // error, shows the invalid session message and returns false.
                using (var ss = new StringStream(Encoding.UTF8.GetString(bytes)))
                {
                    using (var rdr = new StreamReader(ss))
                    {
                        return ImportFromRDPFile(connection, rdr);
                    }
                }
            }
            catch
            {
                UIManager.ShowErrorMessage(MsgResources.InvalidRemoteDesktopSession);
            }
            return false;
        }
        
        /// <summary>
        /// Errors are logged instead of shown. True means only that the reader ran without
        /// throwing.
        /// </summary>
        public static bool ImportFromRDPStringAzure(Connection connection, string value)
        {
            try
            {
                using (var rdr = new StringReader(value))
                {
                    ImportFromRDPReader(connection, rdr);
                    return true;
                }
            }
            catch (Exception e)
            {
                LogManager.LogError(e);
            }
            return false;
        }
        public static bool ImportFromRDPFile(Connection connection, string fileName)
        {
            try
            {
                var info = new FileInfo(FileManager.GetFullPath(fileName));
                using (var fs = info.OpenRead())
                {
                    // Type and name are set before parsing, so they stay on the connection even
                    // when reading fails. The file name becomes the name only if the connection
                    // has none.
                    connection.ConnectionType = ConnectionType.RDP;

                    if (String.IsNullOrEmpty(connection.Name))
                        connection.Name = Path.GetFileName(fileName);
                    using (var rdr = new StreamReader(fs))
                    {
                        return ImportFromRDPFile(connection, rdr);
                    }
                }
            }
            catch
            {
                UIManager.ShowErrorMessage(MsgResources.InvalidRemoteDesktopSession);
            }
            return false;
        }

        #endregion
    }
}
