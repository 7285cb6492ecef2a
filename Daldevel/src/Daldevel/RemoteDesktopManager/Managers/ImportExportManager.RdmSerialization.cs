/*
 * Reads, writes, encrypts and decrypts the program's own connection export format, and gathers the
 * connections, attachments and handbook pages that go into an export. On export,
 * PrepareExportToRDMString clones the chosen connections into caller-supplied lists, applies the
 * export settings, adds linked connections through the AddLinkedConnection family and collects
 * documents. ProtectWithMasterKey encrypts the serialized text with a key derived from the master
 * key. On import, DeserializeRDMFile reads a file, passes it through Unprotect (which may prompt
 * for the master key up to four times), then parses it, falling back to a bare connection array.
 * The remaining helpers build CSV rows, turn RDP and VNC files into connections and report import
 * counts to the user.
 */
using Daldevel.RemoteDesktopManager.Business;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Helpers;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.IO;
using System.Security;
using Daldevel.Cryptography;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Tools.Files;
using Daldevel.RemoteDesktopManager.Ftp.Importer;
using Daldevel.RemoteDesktopManager.Licensing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ImportExportManager
    {
        /// <summary>
        /// Serializes the vault exports as compact JSON when asked, otherwise as XML, then encrypts
        /// that text. With an empty master key the serialized text is returned unencrypted.
        /// </summary>
        public static string ProtectRDMVaultExports(SecureString masterKey, RDMVaultExport[] rdmVaultExports, SerializationFormat serializationFormat = SerializationFormat.Xml, RDMExportVersion version = RDMExportVersion.V2)
        {
            string plainText = serializationFormat == SerializationFormat.Json ? JsonManager.SaveObjectToString(rdmVaultExports, Newtonsoft.Json.Formatting.None) : SerializationManager.SaveObjectToString(rdmVaultExports);
            return ProtectWithMasterKey(masterKey, plainText, version);
        }

        /// <summary>
        /// Returns null for an empty file name, for content that cannot be unprotected (including a
        /// cancelled master key prompt) and for content that cannot be parsed. Parse failures also
        /// show an error message.
        /// </summary>
        public static RDMExport DeserializeRDMFile(string fileName, string masterkey = null)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            string content = GetRDMFileContent(fileName);
            // Unprotect returns plain text unchanged, so unencrypted files take the same path as
            // encrypted ones. A null result means decryption failed or the prompt was cancelled.
            content = Unprotect(content, masterkey);

            if (content == null)
            {
                return null;
            }

            RDMExport export;

            try
            {
                // Tries the wrapped RDMExport layout first. An XmlDeserializationException sends
                // the content to the older layout below, while any other exception aborts the
                // import.
                export = SerializationManager.LoadObjectFromString(content, typeof(RDMExport)) as RDMExport;
            }
            catch (XmlDeserializationException)
            {
                // Content that is not an RDMExport is treated as a bare Connection array and
                // labelled version 1, so callers can handle both layouts through one RDMExport
                // object.
                export = new RDMExport() { Version = 1 };

                try
                {
                    export.Connections = SerializationManager.LoadObjectFromString(content, typeof(Connection[])) as Connection[];
                }
                catch (Exception e)
                {
                    LogManager.LogDebug(e);
                    UIManager.ShowErrorMessage(MsgResources.UnableToImportTheDataPleaseMakeSureTheFileIsAValidRDMFile);
                    return null;
                }
            }
            catch (Exception e)
            {
                LogManager.LogDebug(e);
                UIManager.ShowErrorMessage(MsgResources.UnableToImportTheDataPleaseMakeSureTheFileIsAValidRDMFile);
                return null;
            }

            // Exports newer than version 2 are rejected rather than partly read. For example, a
            // version 3 export shows the "more recent version" message and yields null.
            if (export.Version > 2)
            {
                UIManager.ShowErrorMessage(MsgResources.UnableToImportTheDataMoreRecentVersionOfRDM);
                return null;
            }

            return export;
        }

        /// <summary>
        /// Returns null for null or empty input. Because of the "as" cast, it also returns null if
        /// the text deserializes to something other than a Connection.
        /// </summary>
        public static Connection ReadConnectionFromString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            return SerializationManager.LoadObjectFromString(str, typeof(Connection)) as Connection;
        }

        /// <summary>
        /// Same as ReadConnectionFromString but for an array of connections. An empty string gives
        /// null, not an empty array.
        /// </summary>
        public static Connection[] ReadConnectionsFromString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            return SerializationManager.LoadObjectFromString(str, typeof(Connection[])) as Connection[];
        }

        /// <summary>
        /// Shows nothing when there is no result or when NotificationCount is zero, so a silent
        /// import raises no dialog.
        /// </summary>
        public static void ShowImportStatus(ImportResult result, ImportMode importMode)
        {
            if (result == null)
            {
                return;
            }

            if (result.NotificationCount == 0)
            {
                return;
            }

            string msg = string.Empty;

            // Only Paste and Import pick a verb. Any other mode leaves the verb empty in the
            // formatted first line.
            switch (importMode)
            {
                case ImportMode.Paste:
                    msg = MsgResources.Pasted;
                    break;
                case ImportMode.Import:
                    msg = MsgResources.Imported;
                    break;
            }

            // The first line reports AddCount. Each nonzero skip, overwrite or ignore count is
            // then appended on its own line, indented by four spaces. Environment.NewLine followed
            // by "\r\n" leaves a blank line before the first of them.
            msg = string.Format(MsgResources.XConnectionsWereY, result.AddCount, msg) + Environment.NewLine;

            if (result.SkipCount != 0)
            {
                msg = $"{msg}\r\n    {string.Format(MsgResources.XWereSkipped, result.SkipCount)}";
            }

            if (result.OverwriteCount != 0)
            {
                msg = $"{msg}\r\n    {string.Format(MsgResources.XWereOverwrites, result.OverwriteCount)}";
            }

            if (result.IgnoreCount != 0)
            {
                msg = $"{msg}\r\n    {string.Format(MsgResources.XWereIgnored, result.IgnoreCount)}";
            }

            UIManager.ShowMessage(msg);
        }

        /// <summary>
        /// Returns decrypted text, plain text unchanged, or null when the user cancels the prompt
        /// or four attempts fail. Empty and JSON content pass straight through without needing a
        /// key.
        /// </summary>
        public static string Unprotect(string content, string masterKey)
        {
            if (string.IsNullOrEmpty(content) || JsonImportManager.IsJson(content))
            {
                return content;
            }

            // A file backup wraps the protected data inside XML, so the inner data is pulled out
            // and decrypted. Any other XML is returned as plain text.
            if (FileExportBackupManager.IsFileBackup(content))
            {
                content = FileExportBackupManager.GetProtectedDataFromXml(content);
            }
            else if (SerializationManager.IsXml(content) || content.IndexOf(' ') > 0)
            {
                return content;
            }

            // Allows four decryption attempts. After a failure masterKey is set to null, so each
            // later attempt prompts the user again, even if the caller passed a key for the first
            // attempt.
            for (int i = 0; i < 4; i++)
            {
                InfoDataEntity<string> result;

                try
                {
                    //take master key from the currently open vault or prompt for master key
                    if (masterKey == null)
                    {
                        // The prompt is marshalled through ThreadManager.Invoke because
                        // GetMasterKey shows a form, while Unprotect may be running off the UI
                        // thread.
                        ThreadManager.Invoke(delegate
                        {
                            masterKey = GetMasterKey();
                        });

                        if (masterKey == null)
                        {
                            //dont import parameters, user has cancel the form to specify masterKey
                            LogManager.LogDebug("[ImportExportManager.Unprotect] User cancelled the form to specify masterKey so abort getting connections");
                            return null;
                        }
                    }

                    result = ImportExportHelper.Unprotect(content, masterKey);

                    if (result.Result != SaveResult.Success)
                    {
                        // A failed unprotect result is turned into an exception so that the catch
                        // block below handles it like any other error: it clears the key, logs and
                        // shows the message.
                        throw new Exception(MsgResources.CouldNotUnprotectContentUsingMasterKey);
                    }
                    else
                    {
                        return result.Data;
                    }
                }
                catch (Exception e)
                {
                    masterKey = null;
                    LogManager.LogDebug(e);
                    UIManager.ShowErrorMessage(MsgResources.TheEnteredMasterkeyIsInvalid + "\r\n\r\n" + e.Message);
                }
            }

            return null;
        }

        /// <summary>
        /// A null array yields null. An empty array is still serialized.
        /// </summary>
        public static string WriteConnectionsToString(Connection[] connections)
        {
            if (connections != null)
            {
                return SerializationManager.SaveObjectToString(connections);
            }

            return null;
        }

        public static string WriteConnectionToString(Connection connection)
        {
            if (connection != null)
            {
                return SerializationManager.SaveObjectToString(connection);
            }

            return null;
        }

        /// <summary>
        /// Keeps only connections whose own engine grants ViewDocumentation and passes their IDs to
        /// the attachment lookup. Setting getPrivateAttachments to true also requests private
        /// attachments.
        /// </summary>
        private static SortableBindingList<AttachmentItem> PrepareHubAttachmentsForExport(List<Connection> connections, bool getPrivateAttachments = false)
        {
            return AttachmentManager.GetHubAttachmentsForExport(connections.Where(c => EngineCurrencyManager.EngineOrDefault(c).Role.HasAccess(c, SecurityRoleRight.ViewDocumentation)).Select(c => c.ID).ToArray(), true, getPrivateAttachments);
        }

        /// <summary>
        /// Filters connections by the ViewDocumentation right in the same way as the attachment
        /// helper, but always queries the handbook store of the current UI engine.
        /// </summary>
        private static ConnectionHandbookPage[] PrepareHubHandbooksForExport(List<Connection> connections)
        {
            var connectionIds = connections.Where(c => EngineCurrencyManager.EngineOrDefault(c).Role.HasAccess(c, SecurityRoleRight.ViewDocumentation)).Select(c => c.ID).ToArray();
            return EngineCurrencyManager.CurrentUIEngine.DataSource.Handbook.GetAllConnectionHandbookPagesForExport(connectionIds);
        }

        /// <summary>
        /// An empty master key exports plain text unencrypted. Encryption errors are logged and
        /// rethrown.
        /// </summary>
        private static string ProtectWithMasterKey(SecureString masterKey, string plainText, RDMExportVersion version)
        {
            if (StringUtils.IsNullOrEmpty(masterKey))
            {
                return plainText;
            }

            var masterKeyStr = StringUtils.FromSecureString(masterKey);

            // V1 output differs from V2 in how the key is prepared. The choice must match what the
            // importing side expects for that version.
            if (version == RDMExportVersion.V1)
            {
                //Backward compatibility, V1 was missing the base64 encode
                byte[] masterKeyDecoded = Daldevel.Cryptography.Utils.DecodeFromBase64(masterKeyStr);

                try
                {
                    // A master key that decodes as Base64 is used directly as raw key bytes.
                    // Anything else is treated as a password and goes through password-based
                    // encryption.
                    if (masterKeyDecoded != null)//Check if password is already base64 encoded (from scan of vault file).
                    {
                        return Daldevel.Cryptography.Managed.EncryptWithKeyAsBase64String(plainText, masterKeyDecoded);
                    }
                    else
                    {
                        return Daldevel.Cryptography.Managed.EncryptWithPasswordAsBase64String(plainText, masterKeyStr);
                    }
                }
                catch (DaldevelCryptoException e)
                {
                    LogManager.LogDebug(e);
                    throw;
                }
            }
            else
            {
                try
                {
                    // V2 always derives the encryption key from the UTF-8 bytes of the master key,
                    // whether or not the key looks like Base64.
                    byte[] derivedKey = Daldevel.Cryptography.Managed.DeriveKey(Encoding.UTF8.GetBytes(masterKeyStr));
                    return Daldevel.Cryptography.Managed.EncryptWithKeyAsBase64String(plainText, derivedKey);
                }
                catch (DaldevelCryptoException e)
                {
                    LogManager.LogDebug(e);
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds the row to the CSV before filling it, so the row must be added first and then
        /// written through the same reference. Columns 0 to 8 are fixed base fields, and the last
        /// column holds the open URI.
        /// </summary>
        private static void AddBaseCSVRow(Connection c, CsvRow csvRow, Csv csv)
        {
            csv.AddRow(csvRow);

            csvRow.SetValue(0, ConnectionTypeManager.GetTypeName(c));
            csvRow.SetValue(1, c.ConnectionSubType);
            csvRow.SetValue(2, c.SubMode.ToString(System.Globalization.CultureInfo.InvariantCulture));
            csvRow.SetValue(3, c.Name);
            csvRow.SetValue(4, c.Group);

            if (!ConnectionDefinitionManager.IsGroupType(c, false) && !ConnectionDefinitionManager.IsCredentialType(c, false))
            {
                // Groups and credential entries get no open URI, so their last column stays as the
                // row left it.
                csvRow.SetValue(csvRow.Values.Length -1, ProtocolHandlerManager.GenerateUri(c, ProtocolHandlerAction.Open));//Url property where clicking on it trigger the related connection
            }

            // Column 5 holds the description in a form that fits one CSV cell. Text is
            // URL-encoded, RTF is reduced to plain text and URL descriptions use their formatted
            // URL. Any other mode leaves the column unset.
            switch (c.DescriptionMode)
            {
                case DescriptionMode.Text:
                    csvRow.SetValue(5, HtmlUtils.UrlEncode(c.Description)); //url encode the descritpion for the export file (Description can be composed with several lines)
                    break;
                case DescriptionMode.Rtf:
                    //Remove all rtf tags in the formatted desription
                    var descriptionFormatted = RtfHelper.ToText(c.DescriptionRtf);
                    csvRow.SetValue(5, descriptionFormatted);
                    break;
                case DescriptionMode.Url:
                    csvRow.SetValue(5, c.GetDescriptionUrlFormatted());
                    break;
            }

            csvRow.SetValue(6, c.MetaInformation.Keywords);
            // A missing expiration writes an empty string. Otherwise the date is written with the
            // application's date format, not an invariant one.
            csvRow.SetValue(7, c.MetaInformation.Expiration != null ? c.MetaInformation.Expiration.Value.ToString(FormatManager.GetDateFormat(false)) : string.Empty);
            csvRow.SetValue(8, c.ParentLegacy != null ? c.ParentLegacy.Name : string.Empty);
        }

        /// <summary>
        /// Appends each column name not already in mappings, so first-seen order is kept and
        /// duplicates are dropped. For example, mappings [A, B] plus columns [B, C] gives [A, B,
        /// C]. Null columns do nothing.
        /// </summary>
        private static void AddColumns(IEnumerable<string> columns, List<string> mappings)
        {
            if (columns != null)
            {
                columns.ForEach(col =>
                {
                    if (!mappings.Contains(col))
                    {
                        mappings.Add(col);
                    }
                });
            }
        }

        /// <summary>
        /// Looks up the referenced connection in the data source and adds a clone only if no entry
        /// with the same ID is already in the list. This stops shared credential entries from being
        /// exported twice.
        /// </summary>
        private static void AddLinkedConnection(string credentialConnectionId, List<Connection> list)
        {
            if (string.IsNullOrEmpty(credentialConnectionId))
            {
                return;
            }

            Connection linkedConnection = EngineCurrencyManager.DataSourceEngine.FindConnection(credentialConnectionId);

            if (linkedConnection != null && !list.Exists(item => item.ID == linkedConnection.ID))
            {
                list.Add(linkedConnection.Clone(true, true));
            }
        }

        /// <summary>
        /// Compares the list count before and after the add to tell whether a clone was appended.
        /// Only then does it clear credentials on the last element, which is the new clone because
        /// Add appends at the end.
        /// </summary>
        private static void AddLinkedConnection(string credentialConnectionId, List<Connection> list, bool includeCredentials)
        {
            int count = list.Count;
            AddLinkedConnection(credentialConnectionId, list);

            if (!includeCredentials && list.Count > count)
            {
                ClearCredentials(list[list.Count - 1]);
            }
        }

        /// <summary>
        /// Follows each credential reference a connection can hold: main, RDP gateway, data entry,
        /// tools and run-as. Each linked entry is added once, and its credentials are cleared when
        /// they are excluded from the export.
        /// </summary>
        private static void AddLinkedConnections(Connection connection, List<Connection> list, bool includeCredentials)
        {
            AddLinkedConnection(connection.CredentialConnectionID, list, includeCredentials);
            AddLinkedConnection(connection.RDP.GatewayCredentialConnectionID, list, includeCredentials);
            AddLinkedConnection(connection.DataEntry.CredentialConnectionID, list, includeCredentials);
            AddLinkedConnection(connection.Tools.CredentialConnectionID, list, includeCredentials);
            AddLinkedConnection(connection.RunAsConnection.CredentialConnectionID, list, includeCredentials);

            // The VPN existing-session connection is followed one more level, to its own
            // credential connection. Its clone has its credentials cleared here like the other
            // linked clones.
            var existingSessionConnectionID = connection.VPN.ExistingSessionID;

            if (string.IsNullOrEmpty(existingSessionConnectionID))
            {
                return;
            }

            var linkedConnection = EngineCurrencyManager.DataSourceEngine.FindConnection(existingSessionConnectionID);

            if (linkedConnection != null && !list.Exists(item => item.ID == linkedConnection.ID))
            {
                var linkedClone = linkedConnection.Clone(true, true);
                list.Add(linkedClone);

                if(!includeCredentials)
                {
                    ClearCredentials(linkedClone);
                }

                AddLinkedConnection(linkedConnection.CredentialConnectionID, list, includeCredentials);
            }
        }

        /// <summary>
        /// Places each value in the CSV column whose name matches in mappings. For example, columns
        /// [Host, Port], values ["srv"] and mappings with Host at index 10 set column 10 to "srv"
        /// and skip Port. Unknown names and missing values are skipped.
        /// </summary>
        private static void AssignColumnValues(string[] columns, List<string> mappings, string[] values, CsvRow csvRow)
        {
            if (columns == null)
            {
                return;
            }

            for (int i = 0; i < columns.Length; i++)
            {
                int colIndex = mappings.IndexOf(columns[i]);
                if (colIndex != -1 && values.Length > i)
                {
                    csvRow.SetValue(colIndex, values[i]);
                }
            }
        }

        /// <summary>
        /// Clears credentials and password history on the connection and its direct children only.
        /// Grandchildren are not visited.
        /// </summary>
        private static void ClearCredentials(Connection connection)
        {
            connection.ClearCredential();
            connection.ClearPasswordHistory();

            foreach(var childConnection in connection.Children)
            {
                childConnection.ClearCredential();
                childConnection.ClearPasswordHistory();
            }
        }

        /// <summary>
        /// Creates one new connection for each existing RDP or VNC configuration file, named after
        /// the file and placed in currentGroup. Null or empty input returns an empty array rather
        /// than null.
        /// </summary>
        private static Connection[] GetLinkedConnectionFiles(string[] fileNames, string currentGroup)
        {
            if (fileNames.IsNullOrEmpty())
            {
                return Array.Empty<Connection>();
            }

            List<Connection> list = new List<Connection>();
            foreach (string fileName in fileNames)
            {
                // Empty names and files that do not exist are skipped silently. Files of any other
                // type are skipped after an error message, which is shown once per file.
                if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                {
                    continue;
                }

                string fullName = FileManager.GetFullPath(fileName);

                Connection connection = new Connection()
                {
                    Group = currentGroup,
                    Name = Path.GetFileNameWithoutExtension(fullName),
                };

                if (FileManager.IsRDPConfigurationFile(fullName))
                {
                    connection.RDPFileName = fullName;
                    connection.ConnectionType = ConnectionType.RDPConfigured;
                    // RDP files become configured-RDP connections in file mode and keep the full
                    // path. VNC files keep the path in the VNC settings.
                    connection.SubMode = (int)RDPMode.Files;
                }
                else if (FileManager.IsVNCConfigurationFile(fullName))
                {
                    connection.VNC.ConfigFileName = fullName;
                    connection.ConnectionType = ConnectionType.VNC;
                }
                else
                {
                    UIManager.ShowErrorMessage(MsgResources.OnlyRDPAndVNCFileSupported);
                    continue;
                }

                // Save a reference to remove it when import fail or complete
                connection.ImportSource = Path.GetFileName(fullName);

                list.Add(connection);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Fills connectionList, attachmentsItems and connectionHandbookPages for an export. It
        /// returns false, with nothing added, on missing input or settings, and false after logging
        /// if an exception occurs part-way; in that case the lists may already hold some entries.
        /// </summary>
        private static bool PrepareExportToRDMString(List<Connection> connectionList, List<AttachmentItem> attachmentsItems, List<ConnectionHandbookPage> connectionHandbookPages, Connection[] connections, ConnectionExportSettings connectionExportSettings, ConnectionEngine engine = null, bool resolveSensitivesAndPasswords = true, bool showWaitProcess = true)
        {
            if (connections.IsNullOrEmpty() || connections.Length == 0 || connectionList == null || connectionExportSettings == null)
            {
                return false;
            }

            engine = engine ?? EngineCurrencyManager.DataSourceEngine;

            List<Connection> childrenList = new List<Connection>();

            // Resolves sensitive fields and passwords for the whole selection in one batch before
            // cloning. The per-connection calls below run only when the export settings also ask
            // for it.
            if (resolveSensitivesAndPasswords)
            {
                ActionManager.ResolveSensitivesAndPasswords(connections);
            }

            try
            {
                if (showWaitProcess)
                {
                    UIManager.ShowWaitProgress(MsgResources.Exporting);
                }

                foreach (Connection connection in connections)
                {
                    // Null entries and connections whose ID is already in connectionList are
                    // skipped, so passing the same connection twice exports it once.
                    if (connection != null && !connectionList.Exists(i => i.ID == connection.ID))
                    {
                        if (connectionExportSettings.ResolveSensitivesAndPasswords && resolveSensitivesAndPasswords)
                        {
                            ActionManager.ResolveSensitives(connection);                            
                            ActionManager.ResolvePasswords(connection);
                        }

                        // The clone is given the source ID so the export keeps connection
                        // identity. The duplicate check above and the related-connection lookups
                        // compare by this ID.
                        Connection conn = connection.Clone(false, true);
                        conn.ID = connection.ID;

                        if (!connectionExportSettings.IncludeCredentials)
                        {
                            ClearCredentials(conn);
                        }

                        // Removes shortcut groups from the Group list. The predicate passed to
                        // Remove matches every entry other than GroupMain. For example,
                        // "Servers;Links\\Web" with GroupMain "Servers" leaves "Servers", which
                        // becomes the clone's only group. If not exactly one entry remains, Group
                        // is left unchanged.
                        if (connectionExportSettings.ExcludeShortcuts && !string.IsNullOrEmpty(connection.Group))
                        {
                            var groups = connection.Group.Split(';').ToList();
                            groups.Remove(x => x != connection.GroupMain);

                            if (groups.Count == 1)
                            {
                                conn.Group = groups[0];
                            }
                        }

                        // Strips security from the exported copy: role and view overrides become
                        // Strict, offline access is disabled and the permission list is emptied.
                        if (connectionExportSettings.RemovePermissions)
                        {
                            conn.Security.RoleOverride = SecurityRoleOverride.Strict;
                            conn.Security.ViewOverride = SecurityRoleOverride.Strict;
                            conn.Security.AllowOffline = AllowOffline.Disabled;
                            conn.Security.Permissions = Array.Empty<ConnectionPermission>();
                        }

                        // Marks the clone as a favorite for each favorite folder containing its
                        // ID. If several folders match, the last one checked sets FavoritePath.
                        if (connectionExportSettings.RememberFavorites)
                        {
                            foreach (ICustomConnectionFolder it in FavoriteManager.Folders)
                            {
                                if (it.IDs.Contains(conn.IDString))
                                {
                                    conn.IsFavorite = true;
                                    conn.FavoritePath = it.Name;
                                }
                            }
                        }

                        // The Hub reference is cleared on every exported clone, including
                        // children, so the copies are not tied to the source Hub.
                        conn.Hub = null;

                        connectionList.Add(conn);

                        // Children are cloned into a separate list, without IDs being reset and
                        // deduplicated by ID. That list is only passed on when related connections
                        // are included.
                        foreach (Connection connectionChild in connection.GetChildrenSorted())
                        {
                            if (connectionChild != null && !childrenList.Exists(i => i.ID == connectionChild.ID))
                            {
                                conn = connectionChild.Clone(false, true);
                                conn.Hub = null;
                                childrenList.Add(conn);
                            }
                        }
                    }
                }

                if (connectionExportSettings.IncludeRelated)
                {
                    ExportRelatedConnections(connectionList, childrenList, connectionExportSettings.IncludeCredentials);
                }

                if (connectionExportSettings.RemoveAllGroups)
                {
                    // Walks backwards so that RemoveAt does not shift entries not yet visited.
                    // Group entries are dropped and every other entry loses its group path. This
                    // also covers related connections added just above.
                    for (int i = connectionList.Count - 1; i >= 0; i--)
                    {
                        if (connectionList[i].ConnectionType == ConnectionType.Group)
                        {
                            connectionList.RemoveAt(i);
                        }
                        else
                        {
                            connectionList[i].Group = string.Empty;
                        }
                    }
                }

                bool includeAttachments = connectionExportSettings.IncludeAttachments && attachmentsItems != null;
                bool includeHandbooks = connectionExportSettings.IncludeDocumentation 
                                        && engine.DataSource.Handbook.IsSupported 
                                        && attachmentsItems != null 
                                        && connectionHandbookPages != null;

                // In Hub, Attachments and handbooks are retrieved in both lists.
                // Migration are already handled in the backend
                if(includeAttachments && includeHandbooks && DataSourceManager.IsHub)
                {
                    connectionHandbookPages.AddRange(PrepareHubHandbooksForExport(connectionList));
                    attachmentsItems.AddRange(PrepareHubAttachmentsForExport(connectionList, true));

                    if (connectionExportSettings.LogExport)
                    {
                        connections.ForEach(c =>
                        {
                            LogManager.LogConnectionExported(c, LogConnectionExportedFormat.Rdm);
                        });
                    }

                    return true;
                }

                if (includeAttachments)
                {
                    // Get all attachments for the selected connections
                    if (DataSourceManager.IsHub)
                    {
                        attachmentsItems.AddRange(PrepareHubAttachmentsForExport(connectionList));
                    }
                    else
                    {
                        foreach (Connection connection in connectionList)
                        {
                            // Attachments are exported only for connections where the user may
                            // both view and add, edit or delete attachments.
                            if (connection != null && AttachmentManager.CanAddEditDelete(connection) && AttachmentManager.CanView(connection))
                            {
                                var attachments = AttachmentManager.GetAttachments(connection, engine ?? EngineCurrencyManager.DataSourceEngine);

                                // Walks backwards so removals keep indices valid. An attachment is
                                // dropped if it has no document, or if its document forbids export
                                // and the engine user is neither an administrator nor the vault
                                // owner. Kept attachments get their data loaded.
                                for (int i = attachments.Count - 1; i >= 0; i--)
                                {
                                    var att = attachments[i];

                                    if (att?.Document == null || (!engine.IsAdminOrVaultOwner && !att.Document.AllowExport))
                                    {
                                        attachments.RemoveAt(i);
                                    }
                                    else
                                    {
                                        att.AttachmentData = ConnectionManager.DataSource.Attachment.GetDocument(att, false);
                                    }
                                }

                                attachmentsItems.AddRange(attachments);


                                // If the Connection is an embedded document
                                // We add the embedded document to the list of attachments
                                // So that it can be restored
                                if (connection.ConnectionType == ConnectionType.EmbeddedDocument && (connection.Document.DocumentDataMode == DocumentDataMode.EmbeddedDocument || connection.Document.DocumentDataMode == DocumentDataMode.Both))
                                {
                                    // The embedded document of an EmbeddedDocument connection is
                                    // added as an extra attachment so its content is restored on
                                    // import. It is added only when the data mode stores the
                                    // document embedded, alone or in addition to other storage.
                                    var embeddedAttItem = AttachmentManager.GetEmbeddedAttachment(EngineCurrencyManager.CurrentUIEngine, connection.IDString, connection.EmbeddedDataInfo?.SubType, false);
                                    if (embeddedAttItem != null)
                                    {
                                        embeddedAttItem.AttachmentData = ConnectionManager.DataSource.Attachment.GetDocument(embeddedAttItem, false);
                                        attachmentsItems.Add(embeddedAttItem);
                                    }

                                }
                            }
                        }
                    }
                }

                if (includeHandbooks)
                {
                    // On a Hub with handbooks but no attachments, private attachments are still
                    // requested, because the Hub returns the files that handbook pages use through
                    // the attachment lookup.
                    if (DataSourceManager.IsHub)
                    {
                        connectionHandbookPages.AddRange(PrepareHubHandbooksForExport(connectionList));
                        attachmentsItems.AddRange(PrepareHubAttachmentsForExport(connectionList, true));
                    }
                    else
                    {
                        // Get all handbooks for the selected connections

                        foreach (Connection connection in connectionList)
                        {
                            // Handbooks are exported only for connections where the user has both
                            // the view and the edit handbook rights.
                            if (engine.Role.HasAccess(connection, SecurityRoleRight.ViewDocumentationHandbook) &&
                                engine.Role.HasAccess(connection, SecurityRoleRight.EditDocumentationHandbook))
                            {
                                // Get all handboks for the selected connections
                                var connHandbookPages = ConnectionManager.DataSource.Handbook.GetHandbookPages(connection);
                                if (connHandbookPages != null)
                                {
                                    connectionHandbookPages.AddRange(connHandbookPages);

                                    // Get all private attachment for the selected connections
                                    var privateAttachments = ConnectionManager.DataSource.Attachment.GetPrivateAttachments(connection, PrivateAttachmentType.Handbook);
                                    if (privateAttachments != null)
                                    {
                                        // Private handbook attachments follow the same rule as
                                        // regular attachments: no document, or an export-forbidden
                                        // document for a user who is not an administrator or the
                                        // vault owner, means the item is dropped. Kept items are
                                        // loaded and added directly to attachmentsItems.
                                        for (int i = privateAttachments.Count - 1; i >= 0; i--)
                                        {
                                            var att = privateAttachments[i];

                                            if (att?.Document == null || (!engine.IsAdminOrVaultOwner && !att.Document.AllowExport))
                                            {
                                                privateAttachments.RemoveAt(i);
                                            }
                                            else
                                            {
                                                att.AttachmentData = ConnectionManager.DataSource.Attachment.GetDocument(att, false);
                                                attachmentsItems.Add(att);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                 // Logs one export entry for each originally selected connection. Linked
                 // connections added along the way are not logged.
                 if (connectionExportSettings.LogExport)
                {
                    connections.ForEach(c =>
                    {
                        LogManager.LogConnectionExported(c, LogConnectionExportedFormat.Rdm);
                    });
                }

                return true;
            }
            catch (Exception e)
            {
                LogManager.LogSilentError(e);
                return false;
            }
            finally
            {
                // The wait dialog is hidden in finally, so it closes on both the success path and
                // the error path, including the early Hub return.
                if (showWaitProcess)
                {
                    UIManager.HideWaitProgress();
                }
            }
        }
    }
}
