/*
 * Imports a set of connections into a data source. SelectImportSessionList first adds a group
 * entry for every missing level of each connection's group path. It then turns the list into
 * import items with ToImportItems and opens a batch with remote MRU updates and data-source
 * switching turned off. Inside the batch it resolves ID clashes through a duplicate prompt, hands
 * favorites to the favorite manager, and adds each connection along with its attachments and
 * handbook pages. VerifyConnectionProperties runs on each connection before it is added, moving
 * clear-text secrets into their stored properties. A finally block restores the batch flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;


namespace Daldevel.RemoteDesktopManager.Managers
{
    public class SessionMenuManager
    {
        /// <summary>
        /// Returns false for a null import, an empty connection list, or Cancel at the duplicate
        /// prompt. Otherwise it returns true, even when no item survives filtering.
        /// </summary>
        public static bool SelectImportSessionList(ConnectionEngine engine, RDMImport rdmImport, bool changeIDs = false)
        {
            if (rdmImport == null || ArrayUtils.IsNullOrEmpty(rdmImport.Connections))
            {
                return false;
            }

            // Falls back to ConnectionManager.DataSource when engine is null.
            var ds = engine?.DataSource ?? ConnectionManager.DataSource;
            var newGroups = new List<Connection>();

            // The list starts with every imported connection, so the group-exists check below also
            // compares against them, and the duplicate prompt sees the full count.
            newGroups.AddRange(rdmImport.Connections);
            foreach (var connection in rdmImport.Connections)
            {
                // Remote data source entries contribute no group paths.
                if (connection.ConnectionType == ConnectionType.RemoteDataSource)
                {
                    continue;
                }

                foreach (var group in connection.Groups)
                {
                    if (string.IsNullOrEmpty(group))
                    {
                        continue;
                    }

                    // Accumulates each prefix of the path; if SplitGroup yields A, B and C, the
                    // paths looked up are "A", "A\B" and "A\B\C".
                    var connGroup = string.Empty;

                    var groups = GroupConnectionManager.SplitGroup(group, false);

                    foreach (var currentGroup in groups)
                    {
                        if (string.IsNullOrEmpty(connGroup))
                        {
                            connGroup = currentGroup;
                        }
                        else
                        {
                            connGroup = connGroup + "\\" + currentGroup;
                        }

                        // Only path levels the engine cannot find get a new group; existing ones
                        // are left untouched.
                        var group2 = engine.FindConnectionGroup(connGroup, true);

                        if (group2 == null)
                        {
                            group2 = TemplateManager.CreateDefaultTypeTemplate(GroupConnectionType.Standard, null,
                                false,
                                connGroup);
                            // The template is created with the full prefix path, but its Name is
                            // set to the last segment only.
                            group2.Name = currentGroup;
                            // Keeps a group shared by several connections from being added twice.
                            // The match is on Group, Name and the Group type.
                            if (!newGroups.Any(c => c.Group == group2.Group && c.Name == group2.Name && c.ConnectionType == ConnectionType.Group))
                            {
                                newGroups.Add(group2);
                            }
                        
                        }
                    }
                }
            }

            // Uses the current UI engine, not the engine argument, to filter unsupported types.
            // Connections dropped here are never imported.
            var importItems = ToImportItems(newGroups.ToArray());

            var remoteDataSourceSession = newGroups.FirstOrDefault(c => c.ConnectionType == ConnectionType.RemoteDataSource);
            // This is true exactly when remoteDataSourceSession is non-null, so the two-part check
            // below reduces to one condition.
            var skipMergingRemoteDataSource = remoteDataSourceSession != null;
            if (importItems.Length > 0)
            {
                // These three settings are undone in the finally block. That also happens on the
                // early return for Cancel and on exceptions.
                MRUConnectionManager.DisableRemote = true;
                ds.BeginBatch();
                DataSourceManager.DisableDataSourceAndRepositoryChanging = true;
                try
                {
                    var totalCount = importItems.Length;
                    var currentCount = 0;
                    UIManager.ShowWaitProgress(string.Format(MsgResources.ImportingXY, currentCount, totalCount));

                    // Holds the last choice made at the prompt. Only the SkipAll, OverwriteAll and
                    // DuplicateAll choices are reused for later duplicates without asking again.
                    var duplicateAction = DuplicateAction.Cancel;
                    var connectionsToAdd = new List<Connection>();

                    var importedConnection = new List<Connection>();

                    foreach (var item in importItems)
                    {
                        // Only tags that are Connection objects are kept, so items produced
                        // without a connection tag are skipped.
                        if (item.Tag is Connection conn)
                        {
                            importedConnection.Add(conn);
                        }
                    }

                    if (changeIDs)
                    {
                        // Remote data source entries are excluded here, so the block below re-adds
                        // that entry after the IDs change.
                        importedConnection = ConnectionManager.ChangeConnectionsIDs(importedConnection.Where(c => c.ConnectionType != ConnectionType.RemoteDataSource ).ToArray(),
                            rdmImport).ToList();
                    }

                    if (skipMergingRemoteDataSource && remoteDataSourceSession != null)
                    {
                        // The remote data source entry takes the engine root connection's ID, and
                        // is appended only if it is not already in the list.
                        remoteDataSourceSession.ID = engine.RootConnection.ID;
                        if (!importedConnection.Contains(remoteDataSourceSession))
                        {
                            importedConnection.Add(remoteDataSourceSession);
                        }
                    }

                    foreach (var connection in importedConnection)
                    {
                        if (connection == null)
                        {
                            continue;
                        }

                        connection.RepositoryID = engine.RepositoryID;

                        // Connections whose ID is new to the engine take the engine's privacy flag
                        // and are queued without any prompt.
                        if (!engine.Exists(connection.ID))
                        {
                            connection.IsPrivate = engine.IsPrivate;
                            if (engine.IsPrivate)
                            {
                                connection.RepositoryID = engine.RepositoryID;
                            }
                            connectionsToAdd.Add(connection);
                        }
                        else
                        {
                            // Applies a remembered "all" choice; any other remembered value falls
                            // through to a new prompt.
                            switch (duplicateAction)
                            {
                                case DuplicateAction.SkipAll:
                                    continue;

                                case DuplicateAction.OverwriteAll:
                                    connectionsToAdd.Add(connection);
                                    continue;

                                case DuplicateAction.DuplicateAll:
                                    connection.ID = Guid.NewGuid();
                                    connectionsToAdd.Add(connection);
                                    continue;
                            }

                            var message = string.Format(MsgResources.TheSessionXAlreadyExistsPleaseSelectAnAction,
                                connection.Name);
                            // The second argument tells the prompt whether newGroups, meaning
                            // imported connections plus created groups, holds more than one entry.
                            duplicateAction = Kernel.UIService.ShowDuplicateActionMessage(message, newGroups.Count > 1);

                            switch (duplicateAction)
                            {
                                // Hides the progress display and returns false. The finally block
                                // still ends the batch, and nothing collected so far is added.
                                case DuplicateAction.Cancel:
                                    UIManager.HideWaitProgress();
                                    return false;
                                case DuplicateAction.Overwrite:
                                case DuplicateAction.OverwriteAll:
                                    connectionsToAdd.Add(connection);
                                    continue;
                                case DuplicateAction.Duplicate:
                                // DuplicateAll gives this connection a fresh GUID and is
                                // remembered, so later clashes are also duplicated under new IDs.
                                case DuplicateAction.DuplicateAll:
                                    connection.ID = Guid.NewGuid();
                                    connectionsToAdd.Add(connection);
                                    break;
                            }
                        }
                    }
                    // The count is reset to the number actually queued, while the first progress
                    // message used the import item count.
                    totalCount = connectionsToAdd.Count;

                    // Favorites are registered through FavoriteManager, and their flag and path
                    // are cleared on the connection before it is saved.
                    foreach (var favoriteConn in connectionsToAdd.Where(connection => connection.IsFavorite))
                    {
                        FavoriteManager.AddToFavorite(favoriteConn, favoriteConn.FavoritePath);
                        favoriteConn.IsFavorite = false;
                        favoriteConn.FavoritePath = string.Empty;
                    }

                    // This data source type gets one bulk add without attachments, handbook pages
                    // or per-item progress updates.
                    if (ds.DataSourceType == DataSourceType.SecretServerQuickTool)
                    {
                        foreach (var connection in connectionsToAdd)
                        {
                            VerifyConnectionProperties(connection);
                        }
                        ConnectionManager.AddConnections(ds, connectionsToAdd);
                    }
                    else
                    {
                        // Group entries sort before all other types, and each part is then ordered
                        // by GroupMain.
                        connectionsToAdd = connectionsToAdd.OrderBy(t => t.ConnectionType != ConnectionType.Group ? 1 : 0).ThenBy(c => c.GroupMain).ToList();


                        // Attachments and handbook pages are handled only when the data source
                        // supports them and the import actually carries some.
                        var hasImportedAttachments = ds.Attachment.IsSupported && rdmImport?.AttachmentItems != null && rdmImport.AttachmentItems.Length > 0;
                        var hasImportedHandbookPages = ds.Handbook.IsSupported && rdmImport?.ConnectionHandbookPages != null && rdmImport.ConnectionHandbookPages.Length > 0;

                        foreach (var connection in connectionsToAdd)
                        {
                            currentCount++;
                            VerifyConnectionProperties(connection);
                            ConnectionManager.AddConnection(ds, connection, null);

                            if (hasImportedAttachments && engine.Security.CanViewAttachments(connection))
                            {
                                // Takes this connection's non-private attachments, plus private
                                // ones of subtype "handbook" when handbook pages are also being
                                // imported.
                                foreach (var att in rdmImport.AttachmentItems.Where(a => a.ConnectionID == connection.ID && (!a.IsPrivate || (string.Equals(a.PrivateSubType, "handbook", StringComparison.OrdinalIgnoreCase) && hasImportedHandbookPages))))
                                {
                                    att.CreatedBy = SecurityManager.CurrentWindowsUserName;
                                    att.CreationDate = DateTime.UtcNow;
                                    att.ModifiedDate = DateTime.UtcNow;
                                    att.ModifiedUsername = SecurityManager.CurrentWindowsUserName;
                                    att.ModifiedLoggedUsername = SecurityManager.CurrentLoggedUserName;

                                    // The bytes are taken out and the item's property is emptied,
                                    // so SaveAttachment receives the data only as its separate
                                    // argument.
                                    var data = att.AttachmentData;
                                    att.AttachmentData = Array.Empty<byte>();
                                    GroupConnectionTypeManager.EnsureNonVirtualGroup(connection);
                                    ds.Attachment.SaveAttachment(att, data);
                                    LogManager.LogAttachmentAdded(connection, att.Title);
                                }
                            }

                            // For documents kept in resource or remote file storage, the private
                            // non-handbook attachments hold the file. These are saved without the
                            // Attachment.IsSupported or CanViewAttachments checks used above.
                            if (rdmImport?.AttachmentItems != null &&
                                connection.ConnectionType == ConnectionType.Document &&
                                connection.Document.DocumentDataMode is DocumentDataMode.ResourceFileStorage or DocumentDataMode.RemoteFileStorage)
                            {
                                foreach (var att in rdmImport.AttachmentItems.Where(a => a.ConnectionID == connection.ID && a.IsPrivate && !string.Equals(a.PrivateSubType, "handbook", StringComparison.OrdinalIgnoreCase)))
                                {
                                    att.CreatedBy = SecurityManager.CurrentWindowsUserName;
                                    att.CreationDate = DateTime.UtcNow;
                                    att.ModifiedDate = DateTime.UtcNow;
                                    att.ModifiedUsername = SecurityManager.CurrentWindowsUserName;
                                    att.ModifiedLoggedUsername = SecurityManager.CurrentLoggedUserName;

                                    var data = att.AttachmentData;
                                    att.AttachmentData = Array.Empty<byte>();
                                    GroupConnectionTypeManager.EnsureNonVirtualGroup(connection);
                                    ds.Attachment.SaveAttachment(att, data);
                                    LogManager.LogDocumentUpdated(connection);
                                }
                            }

                            if (hasImportedHandbookPages)
                            {
                                var pagesToSave = new List<ConnectionHandbookPage>();
                                // Pages are matched against the connection's IDString, not its
                                // Guid. SaveHandbookPagesToConnection is called even when no page
                                // matches, with an empty array.
                                foreach (var page in rdmImport.ConnectionHandbookPages.Where(h => h.ConnectionID == connection.IDString))
                                {
                                    page.CreationUsername = SecurityManager.CurrentLoggedUserName;
                                    page.CreationLoggedUsername = SecurityManager.CurrentWindowsUserName;
                                    page.CreationDate = DateTime.UtcNow;
                                    page.ModifiedDate = DateTime.UtcNow;
                                    page.ModifiedUsername = SecurityManager.CurrentLoggedUserName;
                                    page.ModifiedLoggedUsername = SecurityManager.CurrentWindowsUserName;
                                    pagesToSave.Add(page);
                                }
                                HandbookManager.SaveHandbookPagesToConnection(pagesToSave.ToArray(), connection, null);
                            }

                            // The progress display is updated after each connection, using the
                            // recomputed total.
                            UIManager.ShowWaitProgress(string.Format(MsgResources.ImportingXY, currentCount, totalCount));
                        }
                    }
                }
                finally
                {
                    DataSourceManager.DisableDataSourceAndRepositoryChanging = false;
                    ds.EndBatch();
                    MRUConnectionManager.DisableRemote = false;
                }

                // Reached only on the normal path; the Cancel return hides the progress itself.
                UIManager.HideWaitProgress();
            }

            return true;
        }

        /// <summary>
        /// Returns an empty array for null or empty input. The engine defaults to the current UI
        /// engine and decides which connection types are kept.
        /// </summary>
        public static ImportItem[] ToImportItems(Connection[] connections, ConnectionEngine engine = null)
        {
            if (ArrayUtils.IsNullOrEmpty(connections))
            {
                return Array.Empty<ImportItem>();
            }

            if (engine == null)
            {
                engine = EngineCurrencyManager.CurrentUIEngine;
            }

            var list = new List<ImportItem>();
            foreach (var connection in connections)
            {
                if (!ConnectionManager.IsTypeSupported(connection, engine))
                {
                    continue;
                }

                // When GlobalConnectionManager is current, a connection is kept only if that
                // manager supports its type, and the branches below are skipped.
                if (GlobalConnectionManager.IsCurrent)
                {
                    if (GlobalConnectionManager.IsConnectionTypeSupported(connection))
                    {
                        list.Add(new ImportItem(connection.Group, connection.Name, connection.Host, connection, connection.ConnectionTypeName));
                    }
                    continue;
                }

                if (connection.ConnectionType == ConnectionType.External)
                {
                    // External entries show their data entry URL in the host column. Remote data
                    // source entries get empty texts but keep the connection as their tag.
                    list.Add(new ImportItem(connection.Group, connection.Name, connection.DataEntry.Url, connection, connection.ConnectionTypeName));
                }
                else if(connection.ConnectionType == ConnectionType.RemoteDataSource)
                {
                    list.Add(new ImportItem(string.Empty, string.Empty, string.Empty, connection, ""));
                }
                else
                {
                    list.Add(new ImportItem(connection.Group, connection.Name, connection.Host, connection, connection.ConnectionTypeName));
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Moves each non-empty clear-text secret into its stored property and then empties the
        /// clear-text copy. The secure note and connection string are moved only when the entry or
        /// credential is of the matching type.
        /// </summary>
        private static void VerifyConnectionProperties(Connection connection)
        {
            if (!string.IsNullOrEmpty(connection.ClearTextPassword))
            {
                connection.SetHostPassword(connection.ClearTextPassword);
                connection.ClearTextPassword = string.Empty;
            }

            if (!string.IsNullOrEmpty(connection.DataEntry.ClearTextSecureNote) && connection.DataEntry.HasType(DataEntryConnectionType.SecureNote))
            {
                connection.DataEntry.SecureNote = connection.DataEntry.ClearTextSecureNote;
                connection.DataEntry.ClearTextSecureNote = string.Empty;
            }

            if (!string.IsNullOrEmpty(connection.Credentials.ClearTextConnectionString) && connection.Credentials.CredentialType == CredentialResolverConnectionType.ConnectionString)
            {
                connection.Credentials.ConnectionString = connection.Credentials.ClearTextConnectionString;
                connection.Credentials.ClearTextConnectionString = string.Empty;
            }

            if (!string.IsNullOrEmpty(connection.ClearTextPrivateKeyData))
            {
                // Replaces the literal four-character sequence backslash-r-backslash-n with a
                // newline before ReplaceXmlLine runs.
                var clearTextPrivateKeyData = connection.ClearTextPrivateKeyData.Replace("\\r\\n", "\n").ReplaceXmlLine();
                switch (connection.ConnectionType)
                {
                    case ConnectionType.MOSHShell:
                    case ConnectionType.SSHTunnel:
                        connection.Terminal.PrivateKeyData = clearTextPrivateKeyData;
                        break;
                    case ConnectionType.SFTP:
                    case ConnectionType.FTPS:
                        connection.Ftp.PrivateKeyData = clearTextPrivateKeyData;
                        break;
                    case ConnectionType.Putty:
                    case ConnectionType.SSHShell:
                        connection.Putty.PrivateKeyData = clearTextPrivateKeyData;
                        break;
                    case ConnectionType.SCP:
                        connection.Scp.PrivateKeyData = clearTextPrivateKeyData;
                        break;
                    case ConnectionType.WebDav:
                        connection.WebDav.PrivateKeyData = clearTextPrivateKeyData;
                        break;
                    // Credential entries take the key only when their credential type is SSHKey.
                    // Types not listed here drop the key.
                    case ConnectionType.Credential:
                        if (connection.Credentials.CredentialType == CredentialResolverConnectionType.SSHKey)
                            connection.Credentials.PrivateKeyData = clearTextPrivateKeyData;
                        break;
                }

                // Emptied for every type, including those that did not store the key.
                connection.ClearTextPrivateKeyData = string.Empty;
            }
        }
    }
}
