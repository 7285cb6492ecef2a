/*
 * Moves connection entries and data source definitions in and out of the application. Data source
 * lists are serialized to and from strings or storage URIs, and CSV rows become connections added
 * inside one data source batch. ImportFromRDMFile runs ProcessRDMFileForImport to sort each
 * exported entry into added, skipped, ignored or overwritten, asking the user about permissions,
 * missing rights and duplicates, and saves only when that pass returns a result. File-based
 * methods parse the name as an Android URI and check that the file exists through
 * ScopedStorageHelper before reading or writing. Most failures are logged and reported with a
 * message, and the method returns null or an empty array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Android.Net;
using Core;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.CsvFormat;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using static Daldevel.Images.Platforms.Purejs.PurejsEnums;
using MsgResources = Daldevel.RemoteDesktopManager.Properties.MsgResources;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ImportExportManager
    {
        /// <summary>
        /// Returns null both for empty input and for a failed deserialization. In the failure case
        /// the user has already seen a generic error, so callers need not report it again.
        /// </summary>
        public static BaseConnectionDataSource[] ImportDataSourceFromSerializedString(string dataSourceXml)
        {
            if (string.IsNullOrEmpty(dataSourceXml))
                return null;

            DataSourceExporter exporter = null;

            try
            {
                // A failed cast to DataSourceExporter throws inside this try as well, so it is
                // handled the same way as malformed text.
                exporter = (DataSourceExporter)SerializationManager.LoadObjectFromString(dataSourceXml, typeof(DataSourceExporter));
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                UIService.ShowErrorMessage(MsgResources.AnErrorOccured);
            }

            return exporter?.DataSources;
        }

        public static void ImportFromCsv(string fileName, string destGroup, Action<string> actionProgress = null)
        {
            try
            {
                List<Connection> connections = new List<Connection>();
                List<Connection> connectionsFromCSV = new List<Connection>();

                string errorMessage = string.Empty;


                // A preset Connection is built only when HckHideCsvImportTemplateDialog is set.
                // Otherwise CsvImport receives null as its default value.
                var defaultValue = UIService.HckHideCsvImportTemplateDialog ? new Connection() : null;
                
                if (defaultValue != null)
                {
                    defaultValue.ConnectionType = ConnectionType.RDPConfigured;
                    defaultValue.User = "Administrator";
                }

                // CsvImport fills connectionsFromCSV and reports failure through its return value
                // and errorMessage. When it fails without a message, a generic error pointing to
                // the log is shown instead.
                if (CsvImport.ImportFromCsv(fileName, destGroup, defaultValue, ref errorMessage, connectionsFromCSV))
                {
                    // BeginBatch and EndBatch bracket every UIService.AddConnection call. The
                    // finally block ends the batch and refreshes the view even if an add throws;
                    // that exception then reaches the outer catch.
                    ConnectionManager.DataSource.BeginBatch();
                    try
                    {
                        int index = 0;
                        int totalCount = connectionsFromCSV.Count;

                        foreach (var connectionFromCSV in connectionsFromCSV)
                        {
                            index++;
                            connectionFromCSV.CreationSource = ImportCreationSource.CSV.ToString();
                            if (UIService.AddConnection(connectionFromCSV))
                                connections.Add(connectionFromCSV);

                            // The counter advances for every row, whether or not AddConnection
                            // accepted it. With ten rows, the third report shows 3 next to the
                            // text formatted from XConnections with 10.
                            actionProgress?.Invoke($@"{UIResources.lblProgress} {index} / {string.Format(MsgResources.XConnections, totalCount)}");

                        }
                    }
                    finally
                    {
                        ConnectionManager.DataSource.EndBatch();
                        UIService.RefreshView(true);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(errorMessage))
                        UIService.ShowErrorMessage(errorMessage);
                    else
                        UIService.ShowErrorMessage(MsgResources.AnUnexpectedErrorHasOccuredPleaseCheckTheExecutionLog);
                }

            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                UIService.ShowErrorMessage(MsgResources.AnUnexpectedErrorHasOccuredPleaseCheckTheExecutionLog);
            }
        }

        /// <summary>
        /// Returns null when there is nothing to import or the user cancels. Otherwise the result
        /// holds the decisions for each entry, and the caller saves only the entries passed to Add.
        /// Connections are modified in place: security, group, private flag, name and ID.
        /// </summary>
        private static ImportResult ProcessRDMFileForImport(string currentGroup, RDMExport export, bool callBeforeImportFromFile = true,
            ImportParameter parameters = null, ConnectionEngine engine = null)
        {
            if (parameters == null)
                parameters = new ImportParameter();

            var connections = export.Connections;

            if (connections.IsNullOrEmpty())
                return null;

            engine = engine ?? EngineCurrencyManager.CurrentUIEngine;

            // A global engine keeps only the connection types GlobalConnectionManager accepts. If
            // none remain, the method returns null at the next check.
            if (engine.IsGlobal)
            {
                connections = connections.Where(GlobalConnectionManager.IsConnectionTypeSupported).ToArray();
            }

            if (connections.IsNullOrEmpty())
                return null;

            var dataSource = engine.DataSource;

            // Uses 1 to keep permissions, 0 to strip them, and -1 to cancel the import.
            // Permissions are stripped without asking when the data source has no security
            // support, the engine is private, or DataSourceManager.IsHub is set.
            int changePermissionMode = 1;

            if (!dataSource.IsSecuritySupported || engine.IsPrivate || DataSourceManager.IsHub)
            {
                changePermissionMode = 0;
            }
            else if (!String.IsNullOrEmpty(export.DatabaseID) && export.DatabaseID != engine.DataSource.DBID)
            {
                bool hasPermissions = connections.Any(c =>
                {
                    if (c.Security.ViewOverride == SecurityRoleOverride.Custom ||
                        c.Security.ViewOverride == SecurityRoleOverride.Unset)
                    {
                        return true;
                    }

                    if (c.Security.RoleOverride == SecurityRoleOverride.Custom &&
                        c.Security.Permissions != null &&
                        c.Security.Permissions.Any(p => p.Override == SecurityRoleOverride.Custom ||
                                                        p.Override == SecurityRoleOverride.Unset))
                    {
                        return true;
                    }

                    return false;
                });

                if (hasPermissions)
                {
                    // Example: the export has DatabaseID "A", the target's DBID is "B", and one
                    // entry has ViewOverride set to Custom. The prompt appears; Yes strips
                    // permissions (mode 0), No keeps them (mode 1), and any other answer cancels
                    // (mode -1).
                    switch (UIService.ShowYesNoCancelMessage(ImageResources.GetSvgLargeImage(SvgNames.Import, ImagePaletteType.Light),
                        MsgResources.TheDataYouArePastingIsFromADifferentDatabase,
                        MsgResources.RemovePermissionsFromImportedEntries,
                        MsgResources.KeepConfiguredPermissions))
                    {
                        case DialogResult.Yes:
                            changePermissionMode = 0;
                            break;
                        case DialogResult.No:
                            changePermissionMode = 1;
                            break;
                        default:
                            changePermissionMode = -1;
                            break;
                    }
                }
            }

            

            if (changePermissionMode == -1)
                return null;

            

            if (changePermissionMode == 0)
            {
                // Resets the role override, permissions, view override and view roles to defaults
                // or empty arrays. This loop walks export.Connections, not the filtered array.
                foreach (var c in export.Connections)
                {
                    c.Security.RoleOverride = SecurityRoleOverride.Default;
                    c.Security.Permissions = Array.Empty<ConnectionPermission>();
                    c.Security.ViewOverride = SecurityRoleOverride.Default;
                    c.Security.ViewRoles = Array.Empty<string>();
                }
            }

            // The data source may replace the array here, so every later step works on its result.
            if (callBeforeImportFromFile)
                connections = dataSource.BeforeImportFromFile(connections);

            // Moves each entry under the caller's current group by combining currentGroup with the
            // entry's GroupMain, using a backslash as separator.
            if (!string.IsNullOrEmpty(currentGroup))
            {
                foreach (var c in connections)
                {
                    c.Group = FileUtils.Combine(currentGroup, c.GroupMain, "\\");
                }
            }

            var ret = new ImportResult(connections);
            // dupAction starts from the parameters and is overwritten by each answer to the
            // duplicate prompt. An answer ending in All therefore applies, without another prompt,
            // to later duplicates.
            var dupAction = parameters.DuplicationAction;
            // Starts as true when the parameters ask to skip entries with missing rights. A later
            // Skip All answer sets it as well.
            var skipAll = parameters.MissingRightsAction == MissingRightsAction.Skip;

            foreach (var c in connections)
            {
                // In a private vault under the credentials-only policy, the first non-credential
                // entry aborts the whole import. The method returns null and discards any entries
                // already added to the result.
                if (engine.IsPrivate && PolicyManager.Policy.OnlyAllowCredentialsInPrivateVault &&
                    c.ConnectionType != ConnectionType.Credential)
                {
                    if (parameters.IsResurrection)
                        LogManager.LogEntryResurrectionFailed(c, MsgResources.OnlyCredentialEntriesAreSupportedInThePrivateVault);
                    UIManager.ShowMessage(MsgResources.OnlyCredentialEntriesAreSupportedInThePrivateVault);
                    return null;
                }

                if (!ConnectionManager.IsTypeSupported(c))
                {
                    ret.Skip();
                    continue;
                }

                c.IsPrivate = engine.IsPrivate;

                var canSaveResult = SecurityManager.CanAddInGroup(c.Group);

                // When the user may not add to the entry's group, the entry is always passed to
                // Skip before any prompt. In the dialog, Yes only continues, No stops further
                // prompts, and Cancel aborts with null.
                if (!canSaveResult.Result)
                {
                    if (parameters.IsResurrection)
                        LogManager.LogEntryResurrectionFailed(c, MsgResources.OnlyCredentialEntriesAreSupportedInThePrivateVault);
                    ret.Skip();

                    if (!skipAll)
                    {
                        var dialog = UIService.ShowYesNoCancelMessage(
                            ApplicationService.Descriptor.ApplicationLarge,
                            UIService.GetAccessDeniedMessage(canSaveResult, true),
                            UIResources.lblSkip,
                            UIResources.lblSkipAll,
                            UIResources.lblCancel);

                        if (dialog == DialogResult.Cancel)
                            return null;

                        if (dialog == DialogResult.No)
                            skipAll = true;
                    }

                    continue;
                }

                // Fills in a missing name from the template name before the duplicate checks. This
                // way the duplicate prompt message has a name to show.
                if (string.IsNullOrEmpty(c.Name) && !string.IsNullOrEmpty(c.TemplateName))
                    c.Name = c.TemplateName;

                if (GroupConnectionTypeManager.IsDuplicate(c, false))
                {
                    if (parameters.IsResurrection)
                        LogManager.LogEntryResurrectionFailed(c, MsgResources.CantDuplicateGroupWithTheSameName); 
                    ret.Ignore();
                    continue;
                }

                // Entries whose ID is not already in the engine are added directly. Only existing
                // IDs reach the duplicate handling below.
                var existing = engine.Exists(c.ID);
                if (!existing)
                {
                    ret.Add(c);
                    continue;
                }

                // Handles answers already stored as All variants without prompting. The
                // single-entry choices match no case here, so they fall through to a new prompt.
                switch (dupAction)
                {
                    case DuplicateAction.PasteSkipAll:
                        ret.Ignore();
                        continue;
                    case DuplicateAction.PasteOverwriteAll:
                        ret.Overwrite();
                        ret.Add(c);
                        continue;
                    case DuplicateAction.PasteGenerateNewIDAll:
                    {
                        // Gives the entry a fresh GUID so it no longer collides with the existing
                        // ID, and sets its group to the first value in Groups.
                        c.ID = Guid.NewGuid();
                        c.Group = c.Groups[0];
                        ret.Add(c);
                        continue;
                    }
                }

                var errorMsg = string.Format(MsgResources.TheSessionXAlreadyExistsPleaseSelectAnAction, c.Name);
                // The prompt receives whether the import has more than one entry, so the dialog
                // can decide which choices to offer.
                dupAction = UIService.ShowDuplicateActionMessage(errorMsg, connections.Length > 1);

                // The chosen action is kept in dupAction for the next entry. Example: answering
                // Paste overwrites this entry, and the next duplicate prompts again; answering
                // PasteOverwriteAll makes the next duplicate overwrite silently through the first
                // switch.
                switch (dupAction)
                {
                    case DuplicateAction.Cancel:
                        return null;
                    case DuplicateAction.Skip:
                    case DuplicateAction.PasteSkipAll:
                        ret.Ignore();
                        break;
                    case DuplicateAction.Paste:
                    case DuplicateAction.PasteOverwriteAll:
                        ret.Overwrite();
                        ret.Add(c);
                        break;
                    case DuplicateAction.PasteGenerateNewID:
                    case DuplicateAction.PasteGenerateNewIDAll:
                    {
                        c.ID = Guid.NewGuid();
                        c.Group = c.Groups[0];
                        ret.Add(c);
                        break;
                    }
                }
            }

            return ret;
        }

        private static void ProcessRTFSecureNote(Connection importedConnection)
        {
            // Removing the current value, in case where dataEntry was a PasswordEntry
            importedConnection.DataEntry.ClearTextSecureNote = string.Empty;
        }

        /// <summary>
        /// Saves every connection of the import to ConnectionManager.DataSource, one at a time,
        /// inside UIService.ShowWaitProgress with the Importing message.
        /// </summary>
        private static void SaveImportedConnections(RDMImport rdmImport)
        {
            UIService.ShowWaitProgress(MsgResources.Importing, () =>
            {
                foreach (Connection connection in rdmImport.Connections)
                {
                    ConnectionManager.SaveConnection(ConnectionManager.DataSource, connection, null, true);
                }
            }, null);
        }

        /// <summary>
        /// Clears VersionStamp and Yubikey on the caller's own instance before serializing, so the
        /// passed data source keeps those fields empty afterwards.
        /// </summary>
        public static string ExportDataSourceToString(BaseConnectionDataSource dataSource)
        {
            if (dataSource == null)
                return null;
            dataSource.VersionStamp = string.Empty;
            dataSource.Yubikey = string.Empty;

            var exporter = new DataSourceExporter();
            exporter.DataSourceList.Add(dataSource);

            return SerializationManager.SaveObjectToString(exporter);
        }

        /// <summary>
        /// Mutates every element in the same way as the single-item export and wraps them all in
        /// one DataSourceExporter. An empty array yields an exporter with no data sources.
        /// </summary>
        public static string ExportArrayDataSourceToString(BaseConnectionDataSource[] dataSources)
        {

            if (dataSources == null)
                return null;

            var exporter = new DataSourceExporter();
            foreach (var ds in dataSources)
            {
                ds.VersionStamp = string.Empty;
                ds.Yubikey = string.Empty;
                exporter.DataSourceList.Add(ds);
            }

            return SerializationManager.SaveObjectToString(exporter);
        }

        /// <summary>
        /// Returns false for a null data source or an empty name. A parsed URI whose file does not
        /// exist raises FileNotFoundException, so the method only writes over existing files.
        /// </summary>
        public static bool ExportDataSource(string fileName, BaseConnectionDataSource dataSource)
        {
            if (dataSource == null || string.IsNullOrEmpty(fileName))
                return false;

            var uri = Android.Net.Uri.Parse(fileName);

            if (uri != null && ScopedStorageHelper.FileExits(uri) == false)
                throw new FileNotFoundException();

            dataSource.VersionStamp = string.Empty;
            dataSource.Yubikey = string.Empty;

            var exporter = new DataSourceExporter();
            exporter.DataSourceList.Add(dataSource);

            var toSave = SerializationManager.SaveObjectToString(exporter);
            ScopedStorageHelper.WriteAllText(uri, toSave);
            return true;

        }

        /// <summary>
        /// Returns null for an empty name, an unparsable URI, or a missing file. Only the
        /// missing-file case shows a message, naming the file from its URI.
        /// </summary>
        public static byte[] GetFileBytes(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;

            var uri = Android.Net.Uri.Parse(fileName);

            if (uri == null)
                return null;

            if (ScopedStorageHelper.FileExits(uri) == false)
            {
                string currentFileName = ScopedStorageHelper.GetFileName(uri);
                UIManager.ShowErrorMessage(string.Format(MsgResources.TheFileXisEmptyOrInvalid, currentFileName));
                return null;
            }
                

            return ScopedStorageHelper.ReadAllBytes(uri);
        }

        /// <summary>
        /// A missing file returns null with no message. A null URI skips the existence check and
        /// goes straight to reading.
        /// </summary>
        public static BaseConnectionDataSource[] ImportDataSource(string fileName)
        {
            var uri = Android.Net.Uri.Parse(fileName);

            if (uri != null)
            {
                if (ScopedStorageHelper.FileExits(uri) == false)
                    return null;
            }

            DataSourceExporter exporter = null;
            try
            {
                exporter =
                    (DataSourceExporter) SerializationManager.LoadObjectFromString(ScopedStorageHelper.ReadAllTextFromUri(uri),
                        typeof(DataSourceExporter));
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
            }
            
            // The data-source error message is shown for both a failed load and an empty list. In
            // the empty case the empty array is still returned.
            if (exporter == null || exporter.DataSources.IsNullOrEmpty())
                UIService.ShowSupportedDataSourcesErrorMessage();

            return exporter?.DataSources;
        }

        /// <summary>
        /// Replaces null parameters with defaults before the processing pass. The engine argument
        /// is passed on to the save step as given, possibly null, because the defaulting inside
        /// ProcessRDMFileForImport only changes that method's own copy. Attachments and handbook
        /// pages from the export go to the save step alongside the result.
        /// </summary>
        public static ImportResult ImportFromRDMFile(string currentGroup, RDMExport export, bool callBeforeImportFromFile = true,
            ImportParameter parameters = null, ConnectionEngine engine = null, Action<string> actionProgress = null)
        {
            if (parameters == null)
                parameters = new ImportParameter();
            ImportResult ret = ProcessRDMFileForImport(currentGroup, export, callBeforeImportFromFile, parameters, engine);

            if (ret != null)
                SaveImportedConnectionsToDataSource(ret, engine, actionProgress, export.AttachmentItems, export.ConnectionHandbookPages);

            return ret;
        }

        /// <summary>
        /// Parses the string as an Android URI and delegates to the overload that takes a URI.
        /// </summary>
        public static Connection[] ReadConnectionsFromRDMFile(string filename, string masterkey = null)
        {
            return ReadConnectionsFromRDMFile(Android.Net.Uri.Parse(filename),masterkey);
        }
        
        /// <summary>
        /// Read a rdm file and unprotect it as necessary
        /// </summary>
        public static Connection[] ReadConnectionsFromRDMFile(Android.Net.Uri uri, string masterkey = null)
        {
            if (uri == null)
                return Array.Empty<Connection>();

            if (ScopedStorageHelper.FileExits(uri) == false)
            {
                string fileName = ScopedStorageHelper.GetFileName(uri);
                UIManager.ShowErrorMessage(string.Format(MsgResources.TheFileXisEmptyOrInvalid, fileName));
                return null;
            }
                

            var xml = ScopedStorageHelper.ReadAllTextFromUri(uri);

            // Unprotect receives the optional master key. When it returns null, the method returns
            // an empty array without any message.
            xml = Unprotect(xml, masterkey);

            if (xml == null)
                return Array.Empty<Connection>();

            try
            {
                return (Connection[]) SerializationManager.LoadObjectFromString(xml, typeof(Connection[]));
            }
            catch (Exception e)
            {
                // Deserialization failures are logged at debug level only. The user sees a message
                // asking to check that the file is a valid RDM file.
                LogManager.LogDebug(e);
                UIManager.ShowErrorMessage(MsgResources.UnableToImportTheDataPleaseMakeSureTheFileIsAValidRDMFile);
                return Array.Empty<Connection>();
            }
        }

        /// <summary>
        /// Follows the same checks as GetFileBytes but returns the file's text. It returns null for
        /// an empty name, an unparsable URI, or a missing file, and shows a message only for the
        /// missing file.
        /// </summary>
        private static string GetRDMFileContent(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;

            var uri = Android.Net.Uri.Parse(fileName);

            if (uri == null)
                return null;

            if (ScopedStorageHelper.FileExits(uri) == false)
            {
                string currentFileName = ScopedStorageHelper.GetFileName(uri);
                UIManager.ShowErrorMessage(string.Format(MsgResources.TheFileXisEmptyOrInvalid, currentFileName));
                return null;
            }
                

            return ScopedStorageHelper.ReadAllTextFromUri(uri);
        }

    }
}
