/*
 * Imports connections into a data source and builds or exports connection data as an RDP-derived
 * connection, a vault export object, a password-zipped CSV, or HTML. The import path runs inside a
 * wait dialog and a data source batch. It moves clear-text secrets from imported connections into
 * their stored fields and then blanks them. It saves each connection, then its matching
 * attachments and handbook pages. The CSV export makes two passes over the same connection list:
 * the first builds the column list from type descriptors, and the second fills rows against those
 * columns, so the passes must see the same descriptors. Every export first checks the engine
 * role's CanExport flag and requires a non-empty password.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using RemoteDesktopManager.AddOn;
using RemoteDesktopManager.AddOn.MRemoteNG15Decryption;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.VaultFile;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

using Core;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ImportExportManager
    {
        #region Private Methods

        /// <summary>
        /// Saves the Added connections of an import result. Attachments and handbook pages from the
        /// same import are matched to each connection by ID. A null engine falls back to the
        /// current UI engine. A null actionProgress means no progress text is reported.
        /// </summary>
        private static void SaveImportedConnectionsToDataSource(ImportResult importResult, ConnectionEngine engine, Action<string> actionProgress = null, AttachmentItem[] attachmentItems  = null, ConnectionHandbookPage[] connectionHandbookPages = null)
        {
            // Captured by the lambda below; count increases once per connection and is shown
            // against max in the progress text.
            var count = 0;
            var max = importResult.Added.Length;

            UIService.ShowWaitProgress(MsgResources.Importing, () =>
                {
                    // The engine is resolved inside the wait action, so the fallback happens only
                    // when the import actually runs.
                    if (engine == null)
                    {
                        engine = EngineCurrencyManager.CurrentUIEngine;
                    }

                    var dataSource = engine.DataSource;

                    // Attachments are saved only when the data source supports them and at least
                    // one was supplied; null and empty arrays are treated alike.
                    var attachmentAvailable = dataSource.Attachment.IsSupported && attachmentItems != null && attachmentItems.Length != 0;
                    var hasImportedHandbookPages = engine.DataSource.Handbook.IsSupported && connectionHandbookPages != null && connectionHandbookPages.Length != 0;

                    // All adds in the loop run inside one batch, and the finally block closes the
                    // batch even when a connection fails part way through.
                    dataSource.BeginBatch();
                    try
                    {
                        // Every group entry comes before every non-group entry, and each half is
                        // ordered by its GroupMain string. Because a prefix sorts before a longer
                        // string, a path such as "A" comes ahead of "A\B".
                        var connections = importResult.Added.OrderBy(t => t.ConnectionType == ConnectionType.Group ? 0 : 1).ThenBy(c => c.GroupMain).ToList();
                        // Favorites are registered through FavoriteManager first. The flag and
                        // path are then cleared, so the connection saved below carries neither.
                        foreach (var favConnection in connections.Where(connection => connection.IsFavorite))
                        {
                            FavoriteManager.AddToFavorite(favConnection, favConnection.FavoritePath);
                            favConnection.IsFavorite = false;
                            favConnection.FavoritePath = string.Empty;
                        }

                        foreach (var importedConnection in connections)
                        {
                            count++;

                            // The clear-text password is stored through the connection type
                            // manager and then blanked, so the clear copy is not saved with the
                            // connection.
                            if (!String.IsNullOrEmpty(importedConnection.ClearTextPassword))
                            {
                                ConnectionTypeManager.SetHostPassword(importedConnection, importedConnection.ClearTextPassword);
                                importedConnection.ClearTextPassword = string.Empty;
                            }

                            // Only entries whose data entry includes the SecureNote type get their
                            // clear-text note processed; other types keep the field untouched.
                            if (!string.IsNullOrEmpty(importedConnection.DataEntry.ClearTextSecureNote) && importedConnection.DataEntry.HasType(DataEntryConnectionType.SecureNote))
                            {
                                ProcessRTFSecureNote(importedConnection);
                            }

                            // For network-connection credentials, the clear-text connection string
                            // moves into ConnectionString and the clear copy is emptied.
                            if (!string.IsNullOrEmpty(importedConnection.Credentials.ClearTextConnectionString) && importedConnection.Credentials.CredentialType == CredentialResolverConnectionType.NetworkConnection)
                            {
                                importedConnection.Credentials.ConnectionString = importedConnection.Credentials.ClearTextConnectionString;
                                importedConnection.Credentials.ClearTextConnectionString = string.Empty;
                            }

                            if (!string.IsNullOrEmpty(importedConnection.ClearTextPrivateKeyData))
                            {
                                // The literal two-character sequences backslash-r backslash-n in
                                // the imported text are turned into real newlines before
                                // ReplaceXmlLine runs.
                                var privateKeyData = importedConnection.ClearTextPrivateKeyData.Replace("\\r\\n", "\n").ReplaceXmlLine();
                                // The key goes to the settings block that matches the connection
                                // type, and Putty and SSHShell share the Putty block. For any type
                                // not listed, or a credential entry that is not of the PrivateKey
                                // type, the key is dropped. The clear-text field is still emptied
                                // below in every case.
                                switch (importedConnection.ConnectionType)
                                {
                                    case ConnectionType.SSH:
                                    case ConnectionType.Telnet:
                                    case ConnectionType.SerialPort:
                                        importedConnection.Terminal.PrivateKeyData = privateKeyData;
                                        break;
                                    case ConnectionType.WebDav:
                                    case ConnectionType.FTP:
                                        importedConnection.Ftp.PrivateKeyData = privateKeyData;
                                        break;
                                    case ConnectionType.Putty:
                                        importedConnection.Putty.PrivateKeyData = privateKeyData;
                                        break;
                                    case ConnectionType.SCP:
                                        importedConnection.Scp.PrivateKeyData = privateKeyData;
                                        break;
                                    case ConnectionType.SSHShell:
                                        importedConnection.Putty.PrivateKeyData = privateKeyData;
                                        break;
                                    case ConnectionType.CredentialEntry:
                                        if (importedConnection.Credentials.CredentialType == CredentialResolverConnectionType.PrivateKey)
                                        {
                                            importedConnection.Credentials.PrivateKeyData = privateKeyData;
                                        }
                                        break;
                                }

                                importedConnection.ClearTextPrivateKeyData = string.Empty;
                            }

                            // Each imported connection takes the repository and privacy of the
                            // target engine, whatever values it carried in the import file.
                            importedConnection.RepositoryID = engine.RepositoryID;
                            importedConnection.IsPrivate = engine.IsPrivate;

                            ConnectionManager.AddConnection(dataSource, importedConnection);

                            // Saved attachments must match the connection ID and pass the engine's
                            // view permission. Non-private ones are always included. Private ones
                            // are included only when their subtype is "handbook"
                            // (case-insensitive) and handbook pages are being imported.
                            if (attachmentAvailable && engine.Security.CanViewAttachments(importedConnection))
                            {
                                foreach (var attachment in attachmentItems.Where(a => a.ConnectionID == importedConnection.ID && (!a.IsPrivate || (string.Equals(a.PrivateSubType, "handbook", StringComparison.OrdinalIgnoreCase) && hasImportedHandbookPages))))
                                {
                                    attachment.CreatedBy = SecurityManager.CurrentWindowsUserName;
                                    attachment.CreationDate = DateTime.UtcNow;
                                    attachment.ModifiedDate = DateTime.UtcNow;
                                    attachment.ModifiedUsername = SecurityManager.CurrentWindowsUserName;
                                    attachment.ModifiedLoggedUsername = SecurityManager.CurrentLoggedUserName;

                                    // Called before each save, since the connection has already
                                    // been added to the data source at this point.
                                    GroupConnectionTypeManager.EnsureNonVirtualGroup(importedConnection);
                                    dataSource.Attachment.SaveAttachment(attachment, attachment.AttachmentData);
                                    LogManager.LogAttachmentAdded(importedConnection, attachment.Title);
                                }
                            }

                            // Document entries in embedded or hyperlink mode also get their
                            // private, non-handbook attachments, which hold the document content.
                            // This check needs only a non-null array, not the attachment support
                            // and permission test above.
                            if (attachmentItems != null && importedConnection.ConnectionType == ConnectionType.Document && (importedConnection.Document.DocumentDataMode == DocumentDataMode.Embedded || importedConnection.Document.DocumentDataMode == DocumentDataMode.Hyperlink))
                            {
                                foreach (var attachment in attachmentItems.Where(a => a.ConnectionID == importedConnection.ID && a.IsPrivate && !string.Equals(a.PrivateSubType, "handbook", StringComparison.OrdinalIgnoreCase)))
                                {
                                    attachment.CreatedBy = SecurityManager.CurrentWindowsUserName;
                                    attachment.CreationDate = DateTime.UtcNow;
                                    attachment.ModifiedDate = DateTime.UtcNow;
                                    attachment.ModifiedUsername = SecurityManager.CurrentWindowsUserName;
                                    attachment.ModifiedLoggedUsername = SecurityManager.CurrentLoggedUserName;

                                    GroupConnectionTypeManager.EnsureNonVirtualGroup(importedConnection);
                                    dataSource.Attachment.SaveAttachment(attachment, attachment.AttachmentData);
                                    LogManager.LogDocumentUpdated(importedConnection);
                                }
                            }

                            if (hasImportedHandbookPages)
                            {
                                // Handbook pages match on IDString, whereas attachments match on
                                // ID. Each matching page is stamped with the current user and the
                                // time in UTC before all of them are saved to the connection
                                // together.
                                var handbookConnectionPages = new List<ConnectionHandbookPage>();
                                foreach (var handbookConnectionPage in connectionHandbookPages.Where(h => h.ConnectionID == importedConnection.IDString))
                                {
                                    handbookConnectionPage.CreationUsername = SecurityManager.CurrentLoggedUserName;
                                    handbookConnectionPage.CreationLoggedUsername = SecurityManager.CurrentWindowsUserName;
                                    handbookConnectionPage.CreationDate = DateTime.UtcNow;
                                    handbookConnectionPage.ModifiedDate = DateTime.UtcNow;
                                    handbookConnectionPage.ModifiedUsername = SecurityManager.CurrentLoggedUserName;
                                    handbookConnectionPage.ModifiedLoggedUsername = SecurityManager.CurrentWindowsUserName;
                                    handbookConnectionPages.Add(handbookConnectionPage);
                                }

                                HandbookManager.SaveHandbookPagesToConnection(handbookConnectionPages.ToArray(), importedConnection);
                            }

                            // The message has the form "<progress label> 3 / <count text for
                            // max>", where the count text comes from formatting max into the
                            // XConnections resource.
                            actionProgress?.Invoke($"{UIResources.lblProgress} {count} / {String.Format(MsgResources.XConnections, max)}");
                        }
                    }
                    finally
                    {
                        dataSource.EndBatch();
                    }

                });
        }
        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Each read returns a new array built by ToArray, so a caller that modifies it does not
        /// change the registered add-ons.
        /// </summary>
        public static ISessionImportAddOn[] ImportAddOns => sessionImportAddOns.ToArray();

        /// <summary>
        /// Creates a Remote Desktop connection and applies every line of the .rdp text to it
        /// through ParseRDPLine. When applyRDMDefaultOptions is set, the new instance starts from
        /// the default options.
        /// </summary>
        public static Connection BuildRDPConnection(string rdpContent, bool applyRDMDefaultOptions)
        {
            var connection = ConnectionManager.CreateConnectionInstance(ConnectionType.RemoteDesktop, false, applyRDMDefaultOptions);

            // hasScreenSizes starts true and is passed by reference, so screen sizes are applied
            // unless a parsed line sets it to false. Empty content yields no lines, so
            // LoadScreenSizes still runs, with width 0 and height 0.
            var hasScreenSizes = true;
            var screenWidth = 0;
            var screenHeight = 0;

            using (StringReader reader = new StringReader(rdpContent))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    ParseRDPLine(line, connection, ref hasScreenSizes, ref screenWidth, ref screenHeight);
                }

                if (hasScreenSizes)
                {
                    LoadScreenSizes(connection, screenWidth, screenHeight);
                }

                return connection;
            }
        }

        /// <summary>
        /// Wraps the prepared connections, attachments and handbook pages in an RDMExport with the
        /// vault's metadata. It returns null when the vault is null or when
        /// PrepareExportToRDMString reports failure.
        /// </summary>
        public static RDMVaultExport ConvertToRDMVaultExport(RepositoryEntity vault, Connection[] connections, ConnectionExportSettings connectionExportSettings, ConnectionEngine engine, bool showWaitProgress = true)
        {
            if (vault == null)
            {
                return null;
            }

            var conns = new List<Connection>();
            var atts = new List<AttachmentItem>();
            var handbookPages = new List<ConnectionHandbookPage>();

            // PrepareExportToRDMString fills the three lists passed in; when it returns false
            // nothing is built.
            if (!PrepareExportToRDMString(conns, atts, handbookPages, connections, connectionExportSettings, engine))
            {
                return null;
            }

            // Version is fixed at 2. DatabaseID comes from DataSourceManager.DBID here and again
            // on the outer vault export.
            var rdmExport = new RDMExport
            {
                Version = 2,
                AttachmentItems = atts.ToArray(),
                ConnectionHandbookPages = handbookPages.ToArray(),
                Connections = conns.ToArray(),
                DatabaseID = DataSourceManager.DBID,
            };

            return new RDMVaultExport
            {
                DatabaseID = DataSourceManager.DBID,
                VaultID = vault.ID.ToString(),
                VaultName = vault.Name,
                VaultDescription = vault.Description,
                VaultAllowOffline = vault.IsAllowedOffline,
                RDMExport = rdmExport
            };
        }

        /// <summary>
        /// Builds a comma-separated list of the names of loaded connections whose Host equals the
        /// IP or the computer name, ignoring case. For hosts "srv1" and "srv2" matching as Alpha
        /// and Beta, it returns "Alpha, Beta". With no match it returns an empty string.
        /// </summary>
        public static string ExistList(string computer, string ip)
        {
            var exist = new List<string>();

            foreach (var con in ConnectionManager.Connections)
            {
                var hostName = con.Host;

                // The IP is tested first, and the else-if means a connection is listed once even
                // when its host matches both values. A null or empty argument is skipped, so it
                // never matches an empty host.
                if (!string.IsNullOrEmpty(ip) && StringUtils.AreCaseInsensitiveEquals(hostName, ip))
                {
                    exist.Add(con.Name);
                }
                else if (!string.IsNullOrEmpty(computer) && StringUtils.AreCaseInsensitiveEquals(hostName, computer))
                {
                    exist.Add(con.Name);
                }
            }

            if (exist.Count != 0)
            {
                return String.Join(", ", exist.ToArray());
            }
            return String.Empty;
        }

        /// <summary>
        /// Writes the connections as CSV into a password-protected zip at fileName. It returns
        /// silently when the role cannot export, and it shows an error and returns when the
        /// password is empty.
        /// </summary>
        public static void ExportConnectionToCsvFile(IEnumerable<Connection> connections, string fileName, string password)
        {
            if (!EngineCurrencyManager.DataSourceEngine.Role.CanExport)
            {
                return;
            }

            if (string.IsNullOrEmpty(password))
            {
                UIManager.ShowErrorMessage(MsgResources.ThePasswordIsRequired);
                return;
            }

            var csv = new Csv();

            var mappings = new List<string>();

            // Base columns come first in this fixed order. Type-specific columns are appended
            // after them, and WebUrl is added last.
            mappings.Add("ConnectionType");
            mappings.Add("ConnectionSubType");
            mappings.Add("SubMode");
            mappings.Add("Name");
            mappings.Add("Group");
            mappings.Add("Description");
            mappings.Add("Keywords");
            mappings.Add("Expiration");
            mappings.Add("Parent");

            var dataEntryConnectionTypeDescriptors = new Dictionary<DataEntryConnectionTypeDescriptor, string[]>();
            var credentialConnectionTypeDescriptors = new Dictionary<CredentialResolverConnectionTypeDescriptor, string[]>();
            var connectionTypeDescriptors = new Dictionary<ConnectionTypeDescriptor, string[]>();

            // Entries of type NoDefineAvailableProperty are removed before children are expanded,
            // so they get neither rows nor columns.
            connections = connections.Where(c => c.ConnectionType != ConnectionType.NoDefineAvailableProperty).ToList();

            var allConnections = new List<Connection>();

            // Each connection is followed in the list by the children from GetChildrenSorted when
            // HasChildrenLegacy is true, so a parent's row comes before its children's rows.
            connections.ForEach(c =>
            {
                allConnections.Add(c);
                if (c.HasChildrenLegacy)
                {
                    allConnections.AddRange(c.GetChildrenSorted());
                }
            });

            connections = allConnections.ToList();

            // Sensitive values and passwords are resolved once for the expanded list, before any
            // columns or values are read.
            ActionManager.ResolveSensitivesAndPasswords(connections);

            // First pass: records the columns for each descriptor and adds them to mappings. The
            // second pass places values by these columns, so both passes must find the same
            // descriptors.
            connections.ForEach(c =>
            {
                switch (c.ConnectionType)
                {
                    case ConnectionType.CredentialEntry:
                        {
                            var descriptor = CredentialTypeManager.Find(c);

                            if (descriptor != null)
                            {
                                var columns = descriptor.GetCsvColumns(c);
                                // When a descriptor appears again, its stored columns are replaced
                                // only by a longer array. For example, if one entry gives 3
                                // columns and a later entry of the same type gives 5, the 5 are
                                // kept.
                                if (!credentialConnectionTypeDescriptors.Keys.Contains(descriptor))
                                {
                                    credentialConnectionTypeDescriptors.Add(descriptor, columns);
                                }
                                else if (columns != null && columns.Length > credentialConnectionTypeDescriptors[descriptor].Length)
                                {
                                    credentialConnectionTypeDescriptors[descriptor] = columns;
                                }

                                AddColumns(columns, mappings);
                            }

                            break;
                        }
                    case ConnectionType.DataEntry:

                        // A data entry can hold several data entry types, and each one contributes
                        // its own descriptor and columns.
                        c.DataEntry.ConnectionTypes.ForEach(connectionTypeInfo =>
                        {
                            var descriptor = DataEntryConnectionTypeManager.Find(connectionTypeInfo.DataEntryConnectionType, connectionTypeInfo.SubConnectionType);

                            if (descriptor != null)
                            {
                                var columns = descriptor.GetCsvColumns(c);

                                if (!dataEntryConnectionTypeDescriptors.Keys.Contains(descriptor))
                                {
                                    dataEntryConnectionTypeDescriptors.Add(descriptor, columns);
                                }
                                else if (columns != null && columns.Length > dataEntryConnectionTypeDescriptors[descriptor].Length)
                                {
                                    dataEntryConnectionTypeDescriptors[descriptor] = columns;
                                }

                                AddColumns(columns, mappings);
                            }
                        });
                        break;
                    default:
                        {
                            var descriptor = ConnectionTypeManager.Find(c.ConnectionType, c.ConnectionSubType);

                            if (descriptor != null)
                            {
                                var columns = descriptor.GetCsvColumns(c);
                                if (!connectionTypeDescriptors.Keys.Contains(descriptor))
                                {
                                    connectionTypeDescriptors.Add(descriptor, columns);
                                }
                                else if (columns != null && columns.Length > connectionTypeDescriptors[descriptor].Length)
                                {
                                    connectionTypeDescriptors[descriptor] = columns;
                                }

                                AddColumns(columns, mappings);
                            }
                            break;
                        }
                }
            });

            mappings.Add("WebUrl");

            // Second pass: each connection can produce several rows, as given by GetCsvRowCount.
            // Each row is sized to the final column count.
            connections.ForEach(c =>
            {
                var rowCount = GetCsvRowCount(c, null);

                for (int idx = 0; idx < rowCount; idx++)
                {
                    // c is reassigned here, so each later row applies variables to the connection
                    // returned for the previous row.
                    c = VariableManager.ApplyVariables(false, false, c, 0);

                    var row = new CsvRow(mappings.Count());

                    AddBaseCSVRow(c, row, csv);

                    switch (c.ConnectionType)
                    {
                        case ConnectionType.CredentialEntry:
                        {
                            var connectionTypeDescriptor = CredentialTypeManager.Find(c);

                            if (connectionTypeDescriptor == null)
                            {
                                // This continue skips only the current row index. Later rows of
                                // the same connection are still tried.
                                continue;
                            }

                            // Passwords are revealed in the values only if the data source context
                            // allows it and the engine's security grants reveal for this
                            // connection.
                            var allowRevealPassword = !ConnectionManager.DataSource.Context.RevealPasswordDisabled && EngineCurrencyManager.EngineOrDefault(c).Security.AllowRevealPassword(c, false);

                            var values = connectionTypeDescriptor.GetCsvValues(c, allowRevealPassword, idx);

                            if (values == null)
                            {
                                // This return leaves the ForEach lambda, so no further rows are
                                // written for this connection. Other connections are not affected.
                                return;
                            }

                            // Find the 'CredentialResolverConnectionTypeDescriptor' key
                            var cDescriptor = credentialConnectionTypeDescriptors.FirstOrDefault(d => d.Key.Name == connectionTypeDescriptor.Name);

                            AssignColumnValues(cDescriptor.Value, mappings, values, row);
                        }
                            break;
                        case ConnectionType.DataEntry:
                            // Data entries are filled by a helper that receives the row count and
                            // the data entry descriptor map built in the first pass.
                            FillCsvExportDataForDataEntry(c, csv, mappings, dataEntryConnectionTypeDescriptors, rowCount, row);
                            break;
                        default:
                            {
                                var connectionTypeDescriptor = ConnectionTypeManager.Find(c.ConnectionType, c.ConnectionSubType);

                                if (connectionTypeDescriptor != null)
                                {
                                    var allowRevealPassword = !ConnectionManager.DataSource.Context.RevealPasswordDisabled && EngineCurrencyManager.EngineOrDefault(c).Security.AllowRevealPassword(c, false);

                                    var values = connectionTypeDescriptor.GetCsvValues(c, allowRevealPassword);

                                    if (values == null)
                                    {
                                        return;
                                    }

                                    // The indexer throws KeyNotFoundException if Find returns a
                                    // descriptor that was not stored during the first pass.
                                    AssignColumnValues(connectionTypeDescriptors[connectionTypeDescriptor], mappings, values, row);
                                }

                                break;
                            }
                    }
                }
            });

            // The header is set from the complete mappings list, so its column order matches the
            // positions used by AssignColumnValues.
            csv.SetHeader(mappings.ToArray());

            var content = csv.ToString();

            // The zip entry takes the output file's name with a .csv extension; "export.zip"
            // becomes "export.csv".
            var filenameTemp = System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(fileName), ".csv");

            Daldevel.Compression.ZipHelper.CreateZipFileFromString(fileName, filenameTemp, content, password, OptionManager.OptionSensitive.UseZipCryptoCompression);


            // Export events are logged only after the zip has been written, one per connection,
            // children included.
            connections.ForEach(c =>
            {
                LogManager.LogConnectionExported(c, LogConnectionExportedFormat.Csv);
            });
        }

        /// <summary>
        /// Writes the connections as a single HTML file protected by the given password. It returns
        /// when the role cannot export or connections is null, and it shows an error when the
        /// password is empty.
        /// </summary>
        public static void ExportConnectionToHtmlFile(Connection[] connections, string fileName, string password, bool includeConnectionPassword = true, bool isIncludeCreationMetadata = true)
        {
            if ( ! EngineCurrencyManager.DataSourceEngine.Role.CanExport || connections == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(password))
            {
                UIManager.ShowErrorMessage(MsgResources.ThePasswordIsRequired);
                return;
            }

            // Sensitive values and passwords are resolved before export, so the HTML generator
            // sees the resolved values.
            ActionManager.ResolveSensitivesAndPasswords(connections);

            var param = new HtmlExportParameters
            {
                Password = password.ToSecureString(),
                IncludeConnectionPassword = includeConnectionPassword,
                EmbedAsset = true,
                IsIncludeCreationMetadata = isIncludeCreationMetadata
            };

            // The title passed in is the file name without folder or extension;
            // "C:\out\report.html" gives "report".
            var content = HtmlExportManager.Export(connections.ToList(), System.IO.Path.GetFileNameWithoutExtension(fileName), param);

            // With an empty fileName the HTML is still generated, but nothing is written and no
            // export is logged.
            if (!string.IsNullOrEmpty(fileName))
            {
                System.IO.File.WriteAllText(fileName, content);

                connections.ForEach(c =>
                {
                    LogManager.LogConnectionExported(c, LogConnectionExportedFormat.Html);
                });
            }
        }

        /// <summary>
        /// Generates password-protected HTML, writes it to a temporary file, and packs that file
        /// into a password-protected zip at fileName. The role, null and empty-password checks are
        /// the same as for the plain HTML export.
        /// </summary>
        public static void ExportConnectionToHtmlZipFile(Connection[] connections, string fileName, string password)
        {
            if (!EngineCurrencyManager.DataSourceEngine.Role.CanExport  || connections == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(password))
            {
                UIManager.ShowErrorMessage(MsgResources.ThePasswordIsRequired);
                return;
            }

            ActionManager.ResolveSensitivesAndPasswords(connections);

            // Unlike the plain HTML export, this sets AllowUnencryptedPassword and leaves
            // IncludeConnectionPassword and the creation metadata flag at their defaults.
            var param = new HtmlExportParameters
            {
                Password = password.ToSecureString(),
                AllowUnencryptedPassword = true,
                EmbedAsset = true,
            };

            // Here the full fileName, path and extension included, is passed as the title.
            var content = HtmlExportManager.Export(connections.ToList(), fileName, param);

            // Path.ChangeExtension adds the dot itself, so "backup.zip" gives the entry name
            // "backup.html".
            var filenameTemp = System.IO.Path.ChangeExtension(System.IO.Path.GetFileName(fileName), "html");

            // GetTempFileName creates an empty file with a unique name. The content is written
            // there, zipped under the entry name, and the file is deleted after
            // CreateZipFileFromFile returns.
            var fnTemp = System.IO.Path.GetTempFileName();

            System.IO.File.WriteAllText(fnTemp, content);

            Daldevel.Compression.ZipHelper.CreateZipFileFromFile(fnTemp, fileName, filenameTemp, password, OptionManager.OptionSensitive.UseZipCryptoCompression);

            System.IO.File.Delete(fnTemp);

            // Every connection is logged as an HTML export once the zip is created and the
            // temporary file removed.
            connections.ForEach(c =>
            {
                LogManager.LogConnectionExported(c, LogConnectionExportedFormat.Html);
            });
        }
        #endregion Public Methods
    }
}
