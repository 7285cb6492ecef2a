/*
 * Moves connection entries between the app and files in several formats. For export, it writes a
 * password-protected zip holding an XML document, a CSV host list, or an RDM document that is
 * optionally protected with a master key and written through Android scoped storage. For import,
 * it reads RDX vault files, RDM files and RDP files into connection arrays. Both import paths use
 * the same permission rule: when entries come from another database and carry inherited or
 * surcharged permissions, the user chooses whether to keep or strip them, and cancelling aborts
 * the import. Protect serializes the payload that ExportToRDMString returns and that
 * ExportToRDMFile writes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml;
using Android.Net;
using AndroidX.Fragment.App;
using Daldevel.Compression;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Extensions;
using Daldevel.RemoteDesktopManager.Data;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Drawing;
using Daldevel.Protocols;
using Daldevel.UI;
using Daldevel.Utils;
using Daldevel.HandlebarsDotNet;
using Fragment = AndroidX.Fragment.App.Fragment;
using Android.OS;
using Daldevel.RemoteDesktopManager.Admin;
using Daldevel.RemoteDesktopManager.Admin.Data;
using RemoteDesktopManager.Admin.Data;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class ImportExportManager
    {

        public static void ExportConnectionToXmlFile(Connection[] connections, string fileName, string password)
        {
            // A role without export rights, or a null array, returns without any message to the
            // user.
            if (EngineCurrencyManager.DataSourceEngine.Role.CanExport == false || connections == null)
                return;

            // The password becomes the zip password below, so an empty one is refused before any
            // work is done.
            if (string.IsNullOrEmpty(password))
            {
                UIManager.ShowErrorMessage(MsgResources.ThePasswordIsRequired);
                return;
            }

            StringBuilder xml = new StringBuilder();

            xml.AppendLine("<?xml version='1.0' encoding='UTF-8'?>");
            xml.AppendLine("<Connections>");

            // External tools are left out of the XML. The log loop at the end still walks the full
            // input array.
            var connectionsToExport = connections.Where(c => c.ConnectionType != ConnectionType.ExternalTool).ToArray();
            // Sensitive fields and passwords are resolved first, so that variable substitution and
            // the descriptors' ExportToXml see the real values.
            ActionManager.ResolveSensitivesAndPasswords(connectionsToExport);

            connectionsToExport.ForEach(c =>
            {
                // The result of ApplyVariables is assigned to the lambda parameter, so the rest of
                // this iteration works on the returned object.
                c = VariableManager.ApplyVariables(false, false, c, 0, true);
                // The element wrapping each entry is named after the enum value's name, and the
                // matching closing tag below uses the same prefix.
                var prefix = c.ConnectionType.ToString();

                xml.AppendLine($"<{prefix}>");

                xml.Append(ExportXmlManager.GetXmlNode("Type", ConnectionTypeManager.GetTypeName(c)));

                xml.Append(ExportXmlManager.GetXmlNode("Name", c.Name));
                ExportXmlManager.AddXmlNode(xml, "Group", c.Group);
                // The Expiration node is written only when a value exists, formatted with the
                // application's date format.
                if (c.MetaInformation.Expiration != null)
                    xml.Append(ExportXmlManager.GetXmlNode("Expiration", c.MetaInformation.Expiration.Value.ToString(FormatManager.GetDateFormat(false))));

                // Only the Text, Rtf and Url modes produce a Description node. RTF is flattened to
                // plain text, and Url writes the formatted URL. Any other mode writes no
                // Description.
                switch (c.DescriptionMode)
                {
                    case DescriptionMode.Text:
                        xml.Append(ExportXmlManager.GetXmlNode("Description", c.Description));
                        break;
                    case DescriptionMode.Rtf:
                        string desc = c.DescriptionRtf.ToText();
                        xml.Append(ExportXmlManager.GetXmlNode("Description", desc));
                        break;
                    case DescriptionMode.Url:
                        xml.Append(ExportXmlManager.GetXmlNode("Description", c.GetDescriptionUrlFormatted()));
                        break;
                }

                // A data entry can hold several connection types. Each one's descriptor appends
                // its own XML fragment inside the same wrapper element.
                if (c.ConnectionType == ConnectionType.DataEntry)
                {
                    ExportXmlManager.AddXmlNode(xml, "Url", c.DataEntry.Url);

                    c.DataEntry.ConnectionTypes.ForEach(connectionTypeInfo =>
                    {
                        var connectionTypeDescriptor = DataEntryConnectionTypeManager.Find(connectionTypeInfo.DataEntryConnectionType, connectionTypeInfo.SubConnectionType);
                        xml.AppendLine(connectionTypeDescriptor.ExportToXml(c));
                    });
                }
                else
                {
                    // If no descriptor matches the type and subtype, the entry still gets its
                    // wrapper and common nodes, but no type-specific XML.
                    var descriptor = ConnectionTypeManager.Find(c.ConnectionType, c.ConnectionSubType);
                    if (descriptor != null)
                    {
                        // A password is revealed in the export only when the data source context
                        // has not disabled revealing and the entry's engine security allows it.
                        // Both must hold.
                        bool revealPassword = !ConnectionManager.DataSource.Context.RevealPasswordDisabled
                                                && EngineCurrencyManager.EngineOrDefault(c).Security.AllowRevealPassword(c, false);
                        xml.AppendLine(descriptor.ExportToXml(c, revealPassword));
                    }
                }

                xml.AppendLine($"</{prefix}>");

                
            });

            xml.AppendLine("</Connections>");

            // Parsing the built string makes malformed XML throw here, before any file is created.
            // Saving it through the StringWriter then rewrites it as formatted XML.
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(xml.ToString());

            // The zip entry is named after the target file with an .xml extension; for example,
            // "backup.zip" gives an entry named "backup.xml".
            var newFileName = Path.ChangeExtension(Path.GetFileName(fileName), "xml");

            using (var writer = new StringWriter())
            {
                doc.Save(writer);
                // The zip is written to fileName with the password. A sensitive option selects
                // ZipCrypto, presumably instead of the default zip encryption.
                ZipHelper.CreateZipFileFromString(fileName, newFileName, writer.GetStringBuilder().ToString(), password,
					OptionManager.OptionSensitive.UseZipCryptoCompression);
            }

            // Logging happens only after the zip call returns, so an exception thrown while
            // writing skips it.
            connections.ForEach(c => LogManager.LogConnectionExported(c, LogConnectionExportedFormat.XmlEncrypted));
        }

        /// <summary>
        /// Writes one CSV line per connection that has a host. Without details, each line is just
        /// the host after variable formatting.
        /// </summary>
        public static void ExportToCsvFile(string fileName, Connection[] connections, bool includeDetails) {
			var builder = new StringBuilder();

			// The header line is written only in detailed mode. The plain host list has no header.
			if (includeDetails) {
				string header = Csv.WriteCsvItems(new[] { "Host", "Port", "Description", "Display Name", "Group", "Security Group" });

				builder.AppendLine(header);
			}

			ActionManager.ResolveSensitivesAndPasswords(connections);

			foreach (Connection connection in connections) {
				// Entries without a host are skipped entirely and produce no line.
				if (string.IsNullOrEmpty(connection.Host)) {
					continue;
				}

				string data;

				if (includeDetails) {
					// A port of zero or less becomes an empty field rather than "0". Ports use the
					// invariant culture so digits are never localized.
					string hostPort = connection.HostPort > 0 ? connection.HostPort.ToString(CultureInfo.InvariantCulture) : string.Empty;

					data = Csv.WriteCsvItems(new[] { VariableManager.FormatAddhoc(connection.Host, false, connection), hostPort,
						VariableManager.FormatAddhoc(connection.Description, false, connection),
						connection.GetNameFormatted(), connection.Group });
				} else {
					data = Csv.WriteCsvItem(VariableManager.FormatAddhoc(connection.Host, false, connection));
				}

				builder.AppendLine(data);
			}

			// Write failures are logged and shown to the user instead of being thrown. The export
			// logging runs only after a successful write.
			try {
				File.WriteAllText(fileName, builder.ToString());

				foreach(Connection connect in connections)
					LogManager.LogConnectionExported(connect, LogConnectionExportedFormat.CSV);
			} catch (Exception exception) {
				LogManager.LogDebug(exception);
				UIManager.ShowErrorMessage(MsgResources.UnableToExportHostList);
			}
		}

        /// <summary>
        /// Builds the RDM string with ExportToRDMString and writes it to a location given as an
        /// Android URI string. Errors are logged and shown, not thrown.
        /// </summary>
        public static void ExportToRDMFile(string fileName, Connection[] connections, ConnectionExportSettings exportSettings, bool showConfirmationMessage = true, ConnectionEngine engine = null)
        {
            if (connections.IsNullOrEmpty() || connections.Length == 0 || string.IsNullOrEmpty(fileName))
                return;

            // fileName is treated as a URI so that both app-private paths and scoped-storage
            // documents can be handled.
            Android.Net.Uri uri = Android.Net.Uri.Parse(fileName);

            if (uri == null)
                return;

            try
            {
                // ExportToRDMString is asked to show wait progress. A null result means
                // preparation stopped, and nothing is written.
                var rdmJsonString = ExportToRDMString(connections, exportSettings, true, engine);

                if (string.IsNullOrEmpty(rdmJsonString))
                    return;

                // Private storage is written directly through the file system using the original
                // string. Shared storage goes through ScopedStorageHelper. If neither branch
                // applies, nothing is written and no message is shown.
                if (ScopedStorageHelper.IsLocatedInPrivateStorage(uri.ToString()))
                {
                    File.WriteAllText(fileName, rdmJsonString);
                }
                else if (ScopedStorageHelper.FileExits(uri))
                {
                    ScopedStorageHelper.WriteAllText(uri, rdmJsonString);
                }
            }
            catch (Exception exception)
            {
                LogManager.LogDebug(exception);
                UIManager.ShowErrorMessage(MsgResources.UnableToExportHostList);
            }
        }

        /// <summary>
        /// Reads an RDX vault file into vault exports and applies the permission decision to every
        /// contained connection. It returns an empty array for a missing file, an empty result, or
        /// a cancelled dialog.
        /// </summary>
        public static RDMVaultExport[] GetRDMVaultExportsFromFile(string fileName, string masterkey = "")
        {
            if (string.IsNullOrEmpty(fileName))
                return new RDMVaultExport[0];

            RDMVaultExport[] rdmVaultExport = new RDMVaultExport[0];

            Android.Net.Uri uri = Android.Net.Uri.Parse(fileName);

            if (uri == null || !ScopedStorageHelper.FileExits(uri))
                return new RDMVaultExport[0];

            // The extension check uses the display name resolved from the URI, not the raw string,
            // because content URIs need not end in a file extension.
            if (FileManager.IsRDXFile(ScopedStorageHelper.GetFileName(uri)))
            {
                rdmVaultExport = DeserializeRDXFile(fileName, masterkey);

                if (rdmVaultExport == null || rdmVaultExport.Length < 1)
                    return new RDMVaultExport[0];

				var dataSourceType = ConnectionManager.DataSource.DataSourceType;

                // Permissions start as kept (1) unless the current data source type is RDM, in
                // which case they start as stripped (0). 1 means keep, 0 means strip, and -1 means
                // cancel.
                int applyPermission = dataSourceType != DataSourceType.RDM ? 1 : 0;

                // Data sources without security support, private engines and hub sources always
                // strip permissions, whatever the file contains.
                if (ConnectionManager.DataSource.IsSecuritySupported == false || EngineCurrencyManager.CurrentUIEngine.IsPrivate || DataSourceManager.IsHub)
                {
                    applyPermission = 0;
                }
                else if (!string.IsNullOrEmpty(rdmVaultExport[0].DatabaseID) && rdmVaultExport[0].DatabaseID != DataSourceManager.DBID && dataSourceType != DataSourceType.RDM)
                {
                    // If Database is from a different database (same as RDP Import)
                    if (rdmVaultExport.Any(v => v?.RDMExport?.Connections != null && !v.RDMExport.Connections.IsNullOrEmpty() && v.RDMExport.Connections.Any(c =>
                    {
                        // A single entry whose view override, or whose inherited role's
                        // permissions, use Inherit or Surcharge is enough to trigger the question.
                        // Those settings refer to roles of the source database.
                        if ((c.Security.ViewOverride == SecurityRoleOverride.Inherit || c.Security.ViewOverride == SecurityRoleOverride.Surcharge) == true)
                            return true;

                        if (c.Security.RoleOverride == SecurityRoleOverride.Inherit && c.Security.Permissions != null && c.Security.Permissions.Any(p => p.Override == SecurityRoleOverride.Inherit || p.Override == SecurityRoleOverride.Surcharge) == true)
                            return true;

                        return false;
                    })))
                    {

                        // The first button keeps permissions and the second strips them. Any other
                        // result, such as cancel, becomes -1 and aborts the whole import.
                        switch (UIManager.ShowYesNoCancelMessage(null,
                                    string.Format(MsgResources.TheFileXYouAreImportingIsFromADifferentDatabase, Path.GetFileName(fileName)),
                                    MsgResources.KeepConfiguredPermissions,
                                    MsgResources.RemovePermissionsFromImportedEntries))
                        {
                            case DialogResult.Yes:
                                applyPermission = 1;
                                break;

                            case DialogResult.No:
                                applyPermission = 0;
                                break;

                            default:
                                applyPermission = -1;
                                break;

                        }
                    }
                }

                if (applyPermission == -1)
                    return new RDMVaultExport[0];

                foreach (var vaultExport in rdmVaultExport)
                {
                    // Vault exports without connections are skipped. The null-conditional chain
                    // also tolerates null entries in the array.
                    if (vaultExport?.RDMExport?.Connections == null || vaultExport.RDMExport.Connections.Length < 1)
                        continue;

                    foreach (var export in vaultExport.RDMExport.Connections)
                    {
                        // An entry with no name but a template name takes the template name, so it
                        // does not appear nameless after import.
                        if (string.IsNullOrEmpty(export.Name) && !string.IsNullOrEmpty(export.TemplateName))
                            export.Name = export.TemplateName;

                        if (applyPermission == 0)
                        {
                            // Stripping resets both the role override and the view override to
                            // None and empties their lists, so no reference to the source
                            // database's roles remains.
                            export.Security.RoleOverride = SecurityRoleOverride.None;
                            export.Security.Permissions = new ConnectionPermission[0];
                            export.Security.ViewOverride = SecurityRoleOverride.None;
                            export.Security.ViewRoles = new string[0];
                        }

                        // ImportSource records the resolved display name of the file for every
                        // connection, whichever permission path was taken.
                        export.ImportSource = ScopedStorageHelper.GetFileName(uri);

                    }
                }
               
            }
            else
            {
                // Non-RDX files show an error, and the empty array set at the start is returned.
                UIManager.ShowErrorMessage(MsgResources.OnlyRDXFileSupported);
            }

            return rdmVaultExport;
        }

        /// <summary>
        /// PrepareExportToRDMString fills the three lists from the input, resolving sensitives when
        /// requested. A false return makes this method return null, which callers treat as "nothing
        /// to write".
        /// </summary>
        public static string ExportToRDMString(Connection[] connections, ConnectionExportSettings connectionExportSettings, bool showWaitProgress = true, ConnectionEngine engine = null, bool resolveSensitives = true, bool fromPowerShell = false)
        {
            List<Connection> connectionToExport = new List<Connection>();
            var attachmentItems = new List<AttachmentItem>();
            var connectionHandbookPages = new List<ConnectionHandbookPage>();

            if (!PrepareExportToRDMString(connectionToExport, attachmentItems, connectionHandbookPages, connections, connectionExportSettings, engine, resolveSensitives, showWaitProgress))
                return null;

            string databaseID = "";

            // The database ID is embedded only outside PowerShell, taken from the given engine or
            // the default engine for these connections. Import compares it with the current DBID
            // to detect a foreign database.
            if (!fromPowerShell)
            {
                if (engine == null)
                {
                    engine = EngineCurrencyManager.EngineOrDefault(connections);
                }

                databaseID = engine.DataSource.DBID;
            }

            // The master key, serialization format and version all come from the export settings
            // and are passed through to Protect unchanged.
            return Protect(connectionToExport.ToArray(), connectionExportSettings.MasterKey, connectionExportSettings.ExportSerializationFormat, connectionExportSettings.Version, databaseID, attachmentItems.ToArray(), connectionHandbookPages.ToArray());
        }



        /// <summary>
        /// Collects connections, attachments and handbook pages from RDP and RDM files into a
        /// single import. Missing or empty names are skipped, and unsupported types show an error
        /// but do not stop the loop.
        /// </summary>
        public static RDMImport GetConnectionFiles(string[] fileNames, string currentGroup, string specifiedGroup = null)
        {
            if (fileNames.IsNullOrEmpty())
                return new RDMImport();

            var connections = new List<Connection>();
            var attachmentItems = new List<AttachmentItem>();
            var connectionHandbookPages = new List<ConnectionHandbookPage>();

            RDMImport import = new RDMImport();

            foreach (var fileName in fileNames)
            {
                if (string.IsNullOrEmpty(fileName))
                    continue;

                if (File.Exists(fileName) == false)
                    continue;

                if (FileManager.IsRDPConfigurationFile(fileName))
                {
                    var filePath = FileManager.GetFullPath(fileName);

                    var connection = new Connection { Group = currentGroup, Name = Path.GetFileNameWithoutExtension(filePath) };

					// A failed RDP import returns null and discards everything gathered from
					// earlier files, while a failed RDM read returns an empty import. Callers must
					// handle both results.
					if (!ImportFromRDPFile(connection, filePath))
                        return null;

                    connection.ImportSource = Path.GetFileName(filePath);

                    connections.Add(connection);
                }
                else if (FileManager.IsRDMFile(fileName))
                {
                    var export = DeserializeRDMFile(fileName);

                    if (export == null)
                        return new RDMImport();

                    var importConnections = export.Connections;

                    if (importConnections.IsNullOrEmpty() == false)
                    {
                        // Unlike the vault path, permissions start as kept here regardless of the
                        // data source type.
                        int applyPermission = 1;

                        if (ConnectionManager.DataSource.IsSecuritySupported == false || EngineCurrencyManager.CurrentUIEngine.IsPrivate || DataSourceManager.IsHub)
                        {
                            applyPermission = 0;
                        }
                        else if (!string.IsNullOrEmpty(export.DatabaseID) && export.DatabaseID != DataSourceManager.DBID)
                        {
                            // If Database is from a different database (same as RDP Import)
                            if (importConnections.Any(c =>
                            {
                                if ((c.Security.ViewOverride == SecurityRoleOverride.Inherit || c.Security.ViewOverride == SecurityRoleOverride.Surcharge) == true)
                                    return true;

                                if (c.Security.RoleOverride == SecurityRoleOverride.Inherit && c.Security.Permissions != null && c.Security.Permissions.Any(p => p.Override == SecurityRoleOverride.Inherit || p.Override == SecurityRoleOverride.Surcharge) == true)
                                    return true;

                                return false;
                            }))
                            {
                                // The button order is the reverse of the vault import: Yes strips
                                // permissions and No keeps them. Cancel gives -1, which returns an
                                // empty import.
                                switch (Kernel.UIService.ShowYesNoCancelMessage(ImageResources.GetSvgLargeImage(SvgNames.Import), MsgResources.TheDataYouArePastingIsFromADifferentDatabase,
                                            MsgResources.RemovePermissionsFromImportedEntries, MsgResources.KeepConfiguredPermissions))
                                {
                                    case DialogResult.Yes:
                                        applyPermission = 0;
                                        break;

                                    case DialogResult.No:
                                        applyPermission = 1;
                                        break;

                                    default:
                                        applyPermission = -1;
                                        break;

                                }
                            }
                        }

                        if (applyPermission == -1)
                            return new RDMImport();

                        foreach (var connection in importConnections)
                        {
                            if (string.IsNullOrEmpty(connection.Name) && !string.IsNullOrEmpty(connection.TemplateName))
                                connection.Name = connection.TemplateName;

                            // When both are set, currentGroup is combined first and specifiedGroup
                            // is then combined around that result, so the entry's own group stays
                            // innermost.
                            if (!string.IsNullOrEmpty(currentGroup))
                                connection.Group = FileUtils.Combine(currentGroup, connection.Group);

                            if (!string.IsNullOrEmpty(specifiedGroup))
                                connection.Group = FileUtils.Combine(specifiedGroup, connection.Group);
                            

                            if (applyPermission == 0)
                            {
                                connection.Security.RoleOverride = SecurityRoleOverride.None;
                                connection.Security.Permissions = new ConnectionPermission[0];
                                connection.Security.ViewOverride = SecurityRoleOverride.None;
                                connection.Security.ViewRoles = new string[0];
                            }

                            connection.ImportSource = Path.GetFileName(fileName);
                        }

                        // Attachments and handbook pages are merged only for files whose
                        // connection list is non-empty. A file with no connections contributes
                        // nothing.
                        if (!export.AttachmentItems.IsNullOrEmpty())
                        {
                            attachmentItems.AddRange(export.AttachmentItems);
                        }

                        if (!export.ConnectionHandbookPages.IsNullOrEmpty())
                        {
                            connectionHandbookPages.AddRange(export.ConnectionHandbookPages);
                        }

                        connections.AddRange(importConnections);
                    }
                }
                else
                {
                    UIManager.ShowErrorMessage(MsgResources.OnlyRDPAndRDMFileSupported);
                }
            }

            import.Connections = connections.ToArray();
            import.AttachmentItems = attachmentItems.ToArray();
            import.ConnectionHandbookPages = connectionHandbookPages.ToArray();

            return import;
        }     

        /// <summary>
        /// Returns the main form's current group only if one is set and the user confirms importing
        /// into it. Otherwise it returns null.
        /// </summary>
        public static string GetCurrentGroupUserChoice()
        {
            var formSourceGroup = UIManager.FrmMain as IConnectionSource;

            if (string.IsNullOrEmpty(formSourceGroup.CurrentGroup) == false
                && UIManager.ShowConfirmationMessage(MsgResources.DoYouWantToImportTheSessionInTheCurrentGroup + Environment.NewLine + formSourceGroup.CurrentGroup))
                return formSourceGroup.CurrentGroup;
            
            return null;
        }

        public static Connection GetSSHTunnelConnectionFromRDMFile(string fileName)
        {
            // A null result from reading the file propagates as null through the null-conditional
            // call.
            var connections = ReadConnectionsFromRDMFile(fileName);

            // The first SSH shell entry in file order is returned. Later matches are ignored.
            return connections?.FirstOrDefault(c => c.ConnectionType == ConnectionType.SSHShell);
        }

        public static Connection GetVPNConnectionFromRDMFile(string fileName)
        {
            var connections = ReadConnectionsFromRDMFile(fileName);

            // The first entry that matches any of the three types is returned, in file order, not
            // in the order the types are listed.
            return connections?.FirstOrDefault(c =>
                c.ConnectionType == ConnectionType.PasswordExpress ||
                c.ConnectionType == ConnectionType.SSHShell ||
                c.ConnectionType == ConnectionType.VPN);
        }

        /// <summary>
        /// The master key is passed to deserialization, and the resulting export goes to the
        /// overload taking an RDMExport, with true passed through.
        /// </summary>
        public static ImportResult ImportFromRDMFile(string currentGroup, string fileName, ImportParameter parameters = null, string masterkey = null)
        {
            var export = DeserializeRDMFile(fileName, masterkey);
            return ImportFromRDMFile(currentGroup, export, true, parameters);
        }
        
        public static ImportResult ImportFromRDMString(string currentGroup, string value, ImportParameter parameters = null)
        {
            RDMExport rdmExport;

            try
            {
                // The string is first read as a versioned RDMExport wrapper. A wrapper mismatch
                // raises XmlDeserializationException, which triggers the fallback.
                rdmExport = (RDMExport)SerializationManager.LoadObjectFromString(value, typeof(RDMExport));
            }
            catch (XmlDeserializationException)
            {
                // The fallback reads the legacy layout, a bare connection array, and wraps it with
                // the Legacy version so the shared import path can handle both.
                rdmExport = new RDMExport { Version = (int)RDMExportVersion.Legacy, Connections = (Connection[])SerializationManager.LoadObjectFromString(value, typeof(Connection[])) };
            }

            return ImportFromRDMFile(currentGroup, rdmExport, true, parameters);
        }

        public static void ImportMyPersonalCredentials(string[] fileNames, string currentGroup, ConnectionEngine engine,
			bool? forcelinkRDP = null) {

			if (!ConnectionManager.IsReady || fileNames == null) {
                return;
            }

            // Only the files chosen for import are used. The second output, the files to link, is
            // discarded.
            if (!SplitImportOrLinkFiles(fileNames, out var filesToImport, out _, forcelinkRDP)) {
                return;
            }

            Connection[] connections = GetConnectionFiles(filesToImport, currentGroup)?.Connections;

            if (connections == null || connections.Length == 0) {
                return;
            }

            // Only the first imported connection becomes the personal credential template. Any
            // others are read and then ignored.
            TemplateManager.SaveMyPersonalCredentialTypeTemplate(connections[0], engine);

            UIManager.ShowMessage(MsgResources.ImportSucceed);
        }

        public static bool IsValidXmlFile(string filename)
        {
            // The file must pass the validity check and must not be empty XML. Either failure
            // returns false.
            if (FileUtils.FileIsValid(filename) == false)
                return false;

            return !SerializationManager.IsEmptyXmlFile(filename);
        }
  

        public static string Protect(Connection[] connections, SecureString masterKey, SerializationFormat serializationFormat = SerializationFormat.Xml, RDMExportVersion version = RDMExportVersion.V2, string databaseID = "",
            AttachmentItem[] attachmentItems = null, ConnectionHandbookPage[] connectionHandbookPages = null)
        {
            string unprotected;
            // The Legacy version serializes the bare connection array, so attachments, handbook
            // pages and the database ID are not stored.
            if (version == RDMExportVersion.Legacy)
            {
                unprotected = serializationFormat == SerializationFormat.Json
                    ? JsonManager.SaveObjectToString(connections)
                    : SerializationManager.SaveObjectToString(connections);
            }
            else
            {
                RDMExport rdmExport = new RDMExport();

                // Any non-Legacy request is written with Version V2 inside the wrapper, while the
                // requested version itself is still passed to ProtectWithMasterKey.
                rdmExport.Version = (int)RDMExportVersion.V2;

                rdmExport.AttachmentItems = attachmentItems;

                rdmExport.ConnectionHandbookPages = connectionHandbookPages;

                rdmExport.Connections = connections;

                rdmExport.DatabaseID = databaseID;

                unprotected = serializationFormat == SerializationFormat.Json
                    ? JsonManager.SaveObjectToString(rdmExport)
                    : SerializationManager.SaveObjectToString(rdmExport);
            }

            // Without a master key the serialized text is returned as is. Otherwise it is
            // protected with the key for the requested version.
            if (masterKey.IsNullOrEmpty())
                return unprotected;

            return ProtectWithMasterKey(masterKey, unprotected, version);
        }

    }
}
