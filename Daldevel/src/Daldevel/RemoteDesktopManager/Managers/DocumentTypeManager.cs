/*
 * Holds an ordered list of document type descriptors, loaded once, and finds descriptors either by
 * file extension or by document type plus subtype. Export methods turn a document connection into
 * bytes, text, a temporary file or a file in a chosen folder. They branch on DocumentDataMode:
 * private-cache data goes through AttachmentManager, embedded data comes from Document.Data, and
 * anything else treats Filename as an http(s) address to download into the temp directory or as a
 * local location. Open finds the descriptor for a connection and hands the connection to the
 * connector that descriptor creates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Resources;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    ///     Manage new DocumentType <br />
    ///     In order to add new document type, just create a new entry in the Load() method.
    /// </summary>
    public static class DocumentTypeManager
    {
        #region Fields

        /// <summary>
        /// Filled only by Load from the static constructor; its order is the first-match order of
        /// every lookup below.
        /// </summary>
        private static readonly List<DocumentTypeDescriptor> descriptors;

        #endregion

        #region Constructor

        static DocumentTypeManager()
        {
            descriptors = new List<DocumentTypeDescriptor>();

            Load();
        }

        #endregion

        #region Properties

        /// <summary>
        /// A new array is built on each read, so iterating this property costs a copy.
        /// </summary>
        public static DocumentTypeDescriptor[] Descriptors => descriptors.ToArray();

        #endregion

        #region Methods

        /// <summary>
        /// Substring test: the upper-cased bare extension only has to appear inside an upper-cased
        /// filter entry, so an extension that is part of a longer one listed earlier (.doc inside
        /// .docx) also matches; the first descriptor in Load order wins, and null means no
        /// extension or no match.
        /// </summary>
        public static DocumentTypeDescriptor Find(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            string fileNameAsFilter = fileName.GetExtension();

            if (string.IsNullOrEmpty(fileNameAsFilter))
            {
                return null;
            }

            // Leading dots are stripped so only the bare extension is compared.
            fileNameAsFilter = fileNameAsFilter.TrimStart('.');

            return descriptors.FirstOrDefault(connectionTypeDescriptor =>
                connectionTypeDescriptor.Filter.Any(filter => filter.ToUpper().Contains(fileNameAsFilter.ToUpper())));
        }

        /// <summary>
        /// Unlike Find, a filter entry must equal the bare extension exactly, ignoring case; no
        /// extension gives null, while an unmatched extension gives a new
        /// DefaultDocumentTypeDescriptor instead of null.
        /// </summary>
        public static DocumentTypeDescriptor GetDocumentType(string fileName)
        {
            string extensionTrim = fileName.GetExtension();
            if (string.IsNullOrEmpty(extensionTrim))
            {
                return null;
            }

            extensionTrim = extensionTrim.TrimStart('.');

            foreach (DocumentTypeDescriptor descriptor in Descriptors)
            {
                // Example: "notes.TXT" gives "TXT", which matches only an entry that upper-cases
                // to exactly "TXT", not one such as "*.txt".
                if (Array.ConvertAll(descriptor.Filter, s => s.ToUpper()).ToList().Contains(extensionTrim.ToUpper()))
                {
                    return descriptor;
                }
            }

            return new DefaultDocumentTypeDescriptor();
        }

        public static bool IsSupported(DocumentConnection connection)
        {
            // No registered descriptor for the type and subtype counts as unsupported, so
            // SupportManager is asked only about known descriptors.
            DocumentTypeDescriptor descriptor = Find(connection.DocumentType, connection.ConnectionSubType);
            return descriptor != null && SupportManager.IsSupported(descriptor);
        }


        public static bool IsSupported(DocumentConnectionType type, string subType)
        {
            DocumentTypeDescriptor descriptor = Find(type, subType);
            return descriptor != null && SupportManager.IsSupported(descriptor);
        }

        /// <summary>
        /// Warns but never blocks: when the data source allows complete offline mode, it stores the
        /// chosen sync mode on the connection and warns if a stored document is larger than the
        /// data source's offline sync limit.
        /// </summary>
        public static void CheckForOfflineSyncMaxFileSize(Connection connection, DocumentDataMode mode,
            SynchronizeDocumentToOfflineMode offlineSyncMode)
        {
            ConnectionEngine engine = EngineCurrencyManager.FromConnection(connection);
            if (!engine.AllowOffline(OfflineMode.OfflineComplete))
            {
                return;
            }

            // Written before the effective mode is computed so OfflineManager sees the new choice;
            // it is not written at all when complete offline mode is not allowed.
            connection.Security.SynchronizeDocumentToOfflineMode = offlineSyncMode;

            SynchronizeDocumentToOfflineMode effectiveOfflineMode =
                OfflineManager.GetSynchronizeDocumentToOfflineMode(engine, connection);

            // Linked files are excluded; only data kept inside the connection or in the private
            // cache is synchronized offline.
            bool isStored = mode == DocumentDataMode.EmbeddedInConnection ||
                            mode == DocumentDataMode.StoredInPrivateCache;

            if (isStored && effectiveOfflineMode == SynchronizeDocumentToOfflineMode.Always)
            {
                int maximumFileSize = EngineCurrencyManager.DataSourceEngine.DataSourceSettings
                    .OfflineModeDocumentSyncMaximumFileSize;

                // Example: a limit of 10 and a document of 12 MB shows the warning with 10 in the
                // message; 10 MB exactly does not.
                if (FileManager.GetFileSizeInMB(connection.Document.Size) > maximumFileSize)
                {
                    UIManager.ShowWarningMessage(string.Format(
                        MsgResources.TheStoredDocumentIsOverXMbAndWillNotBeSyncedAskAdministratorToUpgradeMax,
                        maximumFileSize));
                }
            }
        }

        public static string DownloadWebFile(string httpFilename, bool useDefaultCredentials)
        {
            string localFilename = Path.GetFileName(httpFilename);

            if (string.IsNullOrEmpty(localFilename))
            {
                return null;
            }

            string tempFilename = FileUtils.Combine(FileManager.TempDirectory, localFilename);

            // An earlier read-only copy with the same name would block the overwrite, so the flag
            // is cleared first.
            FileUtils.SetFileReadOnly(tempFilename, false);

            try
            {
                var client = new WebClient();

                //Using the Current User credentials is required to acess the internal document server.
                if (useDefaultCredentials)
                {
                    client.Credentials = CredentialCache.DefaultCredentials;
                }

                client.DownloadFile(httpFilename, tempFilename);

                if (File.Exists(tempFilename))
                {
                    return tempFilename;
                }
            }
            catch (Exception ex)
            {
                // Download errors are logged and reported to the user, and the caller only
                // receives null.
                LogManager.LogSilentError(ex);
                UIService
                    .ShowErrorMessage(string.Format(MsgResources.UnableToRetrieveX, localFilename), false);

                return null;
            }

            return null;
        }

        /// <summary>
        /// Checks run in order: private cache, embedded data, http(s) address, then anything else
        /// as an Android URI; null means the download failed or the URI does not exist.
        /// </summary>
        public static byte[] ExportDocumentToBytes(Connection connection, ConnectionEngine engine = null)
        {
            switch (connection.Document.DocumentDataMode)
            {
                case DocumentDataMode.StoredInPrivateCache:
                    // The engine is passed as given and may be the default null.
                    return AttachmentManager.ExportToBytesEmbeddedAttachment(engine, connection.IDString);
                case DocumentDataMode.EmbeddedInConnection:
                    return ExportToBytesEmbeddedDataInConnection(connection);
            }

            if (IsValidWebUrl(connection.Document.Filename))
            {
                string tempFilename = DownloadWebFile(connection.Document.Filename,
                    connection.Document.UseWebDefaultCredentials);

                if (string.IsNullOrEmpty(tempFilename))
                {
                    return null;
                }

                byte[] fileBytes = FileUtils.ReadAllBytes(tempFilename);
                // The temporary copy is removed once its bytes are in memory so downloads do not
                // pile up in the temp directory.
                File.Delete(tempFilename);

                return fileBytes;
            }

            // Every non-web Filename, plain paths included, is parsed as an Android URI and read
            // through scoped storage.
            Android.Net.Uri fileUri = Android.Net.Uri.Parse(connection.Document.Filename);
            if (!ScopedStorageHelper.FileExits(fileUri))
            {
                return null;
            }

            return ScopedStorageHelper.ReadAllBytes(fileUri, false);
        }

        /// <summary>
        /// Only the two stored modes can be exported; a linked or web document returns false.
        /// </summary>
        public static bool ExportDocumentToDestination(Connection connection, string path, string attachmentPath)
        {
            switch (connection.Document.DocumentDataMode)
            {
                case DocumentDataMode.EmbeddedInConnection:
                    return ExportEmbeddedConnectionDataToDestination(connection, connection.Document.Filename, path,
                        attachmentPath);
                case DocumentDataMode.StoredInPrivateCache:
                    string privateDataName = string.Empty.NullToEmpty();

                    // Looks the cached attachment up by connection ID with no engine; false when
                    // nothing is stored.
                    AttachmentItem offlineItem =
                        AttachmentManager.GetEmbeddedAttachment(null, connection.IDString, privateDataName);

                    if (offlineItem == null)
                    {
                        return false;
                    }

                    return AttachmentManager.ExportFileToDestination(offlineItem, path, attachmentPath);
            }

            return false;
        }

        public static string ExportDocumentToFile(Connection connection, bool tempDocumentReadOnly = true,
            bool webSupportedDirectly = false)
        {
            //Filename should be filled, either because user defined it or it was automatically filled.
            string fileName = connection.Document.Filename;
            
            // With no Filename, a name is built from the connection name with illegal characters
            // trimmed plus the descriptor's default extension, or nothing when no descriptor
            // matches; e.g. "Budget" with a DefaultExtension of ".xlsx" gives "Budget.xlsx".
            if (string.IsNullOrEmpty(fileName))
            {
                // GetDocumentFileExtension returns object, so this is string concatenation through
                // ToString.
                fileName = FileUtils.TrimIllegalFileChars(connection.Name) + GetDocumentFileExtension(connection);
            }
            
            switch (connection.Document.DocumentDataMode)
            {
                case DocumentDataMode.StoredInPrivateCache:
                    return AttachmentManager.ExportToFileEmbeddedAttachment(null, connection.IDString,
                        PrivateAttachmentType.Default, tempDocumentReadOnly, fileName,
                        connection.OfflineEmbeddedDataInfo?.Data);
                case DocumentDataMode.EmbeddedInConnection:
                    return ExportToFileEmbeddedDataInConnection(connection, tempDocumentReadOnly, fileName);
            }

            // This check, from ValidationHelper and allowing relative URIs, is not the private
            // IsValidWebUrl; callers that can open web addresses themselves pass
            // webSupportedDirectly to get the URL back unchanged.
            if (webSupportedDirectly == false && ValidationHelper.IsValidWebUrl(fileName, UriKind.RelativeOrAbsolute))
            {
                string tempFilename = DownloadWebFile(fileName, connection.Document.UseWebDefaultCredentials);
                if (string.IsNullOrEmpty(tempFilename))
                {
                    return null;
                }

                // A downloaded copy is always marked read-only, whatever tempDocumentReadOnly
                // says.
                FileUtils.SetFileReadOnly(tempFilename, true);

                return tempFilename;
            }

            // A linked path is returned as is, with no existence check.
            return fileName;
        }

        public static string ExportDocumentToString(Connection connection)
        {
            // Uses the byte export with no engine, so a null result or a private-cache lookup
            // without engine flows into StringUtils.FromBytes.
            return StringUtils.FromBytes(ExportDocumentToBytes(connection));
        }

        public static string ExportDocumentToText(Connection connection)
        {
            // Same branch order as the byte export, except that the private-cache path gets the
            // engine of the connection and the local fallback reads Filename as a file path, not
            // as an Android URI.
            switch (connection.Document.DocumentDataMode)
            {
                case DocumentDataMode.EmbeddedInConnection:
                    return ExportToTextEmbeddedDataInConnection(connection);
                case DocumentDataMode.StoredInPrivateCache:
                    return AttachmentManager.ExportToTextEmbeddedAttachment(EngineCurrencyManager.FromConnection(connection), connection.IDString, PrivateAttachmentType.Default, connection.OfflineEmbeddedDataInfo?.Data);
            }

            if (IsValidWebUrl(connection.Document.Filename))
            {
                string tempFileName = DownloadWebFile(connection.Document.Filename,
                    connection.Document.UseWebDefaultCredentials);

                if (string.IsNullOrEmpty(tempFileName))
                {
                    return null;
                }

                string text = FileUtils.ReadAllText(tempFileName);
                File.Delete(tempFileName);

                return text;
            }

            return FileUtils.ReadAllText(connection.Document.Filename);
        }

        /// <summary>
        ///     Look for based on connection Type
        /// </summary>
        public static DocumentTypeDescriptor Find(Connection connection)
        {
            // Non-document connections give null; subtypes are compared culture-sensitively
            // ignoring case, with null treated as empty, whereas the type-and-subtype overload
            // compares ordinally.
            if (connection == null || connection.ConnectionType != ConnectionType.Document)
            {
                return null;
            }

            DocumentConnection docConnection = connection.Document;

            DocumentConnectionType docType = docConnection.DocumentType;
            string subType = docConnection.ConnectionSubType.NullToEmpty();

            foreach (var descriptor in descriptors)
            {
                if (descriptor.ConnectionType == docType && String.Equals(descriptor.SubType.NullToEmpty(), subType,
                    StringComparison.CurrentCultureIgnoreCase))
                {
                    return descriptor;
                }
            }

            return null;
        }

        public static DocumentTypeDescriptor Find(DocumentConnectionType connectionType, string connectionSubType)
        {
            foreach (var descriptor in descriptors)
            {
                // Null and empty subtypes are treated alike on both sides, so a descriptor without
                // subtype matches a connection type passed with null or "".
                if (descriptor.ConnectionType == connectionType &&
                    String.Equals(descriptor.SubType.NullToEmpty(), connectionSubType.NullToEmpty(),
                        StringComparison.OrdinalIgnoreCase))
                {
                    return descriptor;
                }
            }

            return null;
        }

        public static DocumentConnectionType GetDocumentTypeFromExtension(string fileName)
        {
            // The first descriptor whose own IsDocumentFile accepts the name decides; since
            // DefaultDocumentTypeDescriptor is loaded first, its answer is checked before all
            // others.
            foreach (DocumentTypeDescriptor descriptor in Descriptors)
            {
                if (descriptor.IsDocumentFile(fileName))
                {
                    return descriptor.ConnectionType;
                }
            }

            return DocumentConnectionType.Default;
        }

        public static string[] GetFilter(DocumentConnectionType documentConnectionType, string connectionSubType)
        {
            DocumentTypeDescriptor descriptor = Find(documentConnectionType, connectionSubType);

            if (descriptor != null)
            {
                return descriptor.Filter;
            }

            // Unknown type and subtype fall back to the all-files filter rather than null.
            return FilterConsts.ALL_FILES_FILTER;
        }

        public static string[] GetFilter(Connection connection)
        {
            DocumentTypeDescriptor descriptor = Find(connection);

            if (descriptor != null)
            {
                return descriptor.Filter;
            }

            return FilterConsts.ALL_FILES_FILTER;
        }

        public static string GetTypeID(DocumentConnectionType connectionType, string connectionSubType)
        {
            // The Default type ignores any subtype and gets a "Doc" prefix, e.g. "DocDefault".
            if (connectionType == DocumentConnectionType.Default)
            {
                return $"Doc{connectionType}";
            }

            if (string.IsNullOrEmpty(connectionSubType))
            {
                return connectionType.ToString();
            }

            // Example: RichText with subtype "Abc" gives "RichTextAbc", and with a null or empty
            // subtype just "RichText".
            return connectionType + connectionSubType;
        }

        public static bool IsEditor(Connection connection)
        {
            // A null connection leaves the nullable empty and returns false; only RichText,
            // TextInline and RDD count as editors.
            DocumentConnectionType? connectionType = connection?.Document.DocumentType;

            if (connectionType.HasValue)
            {
                DocumentConnectionType value = connectionType.GetValueOrDefault();
                if (value == DocumentConnectionType.RichText || value == DocumentConnectionType.TextInline ||
                    value == DocumentConnectionType.RDD)
                {
                    return true;
                }
            }

            return false;
        }

        public static bool IsDocumentFile(string filter, string file)
        {
            if (string.IsNullOrEmpty(file))
            {
                return false;
            }

            if (string.IsNullOrEmpty(filter))
            {
                return false;
            }

            // Unlike Find, the extension is compared as GetExtension returns it, without trimming
            // dots, and only has to occur somewhere inside the upper-cased filter text.
            string extensionTrim = file.GetExtension();

            if (string.IsNullOrEmpty(extensionTrim))
            {
                return false;
            }

            return filter.ToUpper().Contains(extensionTrim.ToUpper());
        }

        public static bool IsEmbeddedDataInAttachment(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            // Only private-cache storage counts here; data embedded in the connection returns
            // false.
            return connection.Document.DocumentDataMode == DocumentDataMode.StoredInPrivateCache;
        }

        public static ConnectionResult Open(Connection connection,
            OpenConnectionMode openConnectionMode = OpenConnectionMode.Normal)
        {
            // A type and subtype with no registered descriptor returns null rather than a failed
            // result, so callers must check for null.
            DocumentTypeDescriptor descriptor = Find(connection.Document.DocumentType, connection.Document.ConnectionSubType);
            if (descriptor == null)
            {
                return null;
            }

            DocumentConnector connector = descriptor.CreateConnector(connection, openConnectionMode);
            return connector.Connect(connection, openConnectionMode);
        }

        public static string PrepareDocument(Connection connection, bool tempDocumentReadOnly = true)
        {
            // Keeps webSupportedDirectly false, so web documents are always downloaded to a temp
            // file first.
            return ExportDocumentToFile(connection, tempDocumentReadOnly);
        }

        public static void SetReadOnlyStateOnOpen(Connection connection, string filename, OpenConnectionMode openConnectionMode)
        {
            try
            {
                FileAttributes attributes = File.GetAttributes(filename);
                // A document checked out by someone else or opened read-only gets the read-only
                // flag; in every other case the flag is removed, so a temp copy left read-only
                // earlier becomes writable again.
                if (ConnectionStateManager.IsCheckedOutByOtherUser(connection) || openConnectionMode == OpenConnectionMode.ReadOnly)
                {
                    attributes = attributes | FileAttributes.ReadOnly;
                    File.SetAttributes(filename, attributes);
                }
                else
                {
                    attributes = attributes & ~FileAttributes.ReadOnly;
                    File.SetAttributes(filename, attributes);
                }
            }
            catch (Exception ex)
            {
                // A missing file or denied attribute change is only logged at debug level; the
                // open goes on.
                LogManager.LogDebug(ex);
            }
        }

        public static bool SupportEmbedded(Connection connection)
        {
            // No matching descriptor means neither embedded storage nor, below, external storage
            // is offered.
            DocumentTypeDescriptor descriptor = Find(connection);

            if (descriptor == null)
            {
                return false;
            }

            return descriptor.SupportEmbedded;
        }

        public static bool SupportExternal(Connection connection)
        {
            DocumentTypeDescriptor descriptor = Find(connection);

            if (descriptor == null)
            {
                return false;
            }

            return descriptor.SupportExternal;
        }

        private static bool ExportEmbeddedConnectionDataToDestination(Connection connection, string fileName,
            string path, string attachmentPath)
        {
            if (connection == null)
            {
                return false;
            }

            // Adds a directory separator so the attachment path is treated as a folder when it is combined.
            if (!string.IsNullOrEmpty(attachmentPath) && !attachmentPath.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                attachmentPath = attachmentPath + Path.DirectorySeparatorChar;
            }

            // A null attachment path leaves the destination as path itself.
            string directory = Path.Combine(path, attachmentPath ?? string.Empty);

            if (!Directory.Exists(directory))
            {
                // Creates the parent of the combined path. With the added separator that parent is
                // the target folder itself, which is then checked again.
                FileInfo fileInfo = new FileInfo(directory);
                DirectoryInfo dirInfo = fileInfo.Directory;

                // Null when the combined path has no parent, in which case the check below fails
                // and false is returned.
                dirInfo?.Create();

                if (!Directory.Exists(directory))
                {
                    return false;
                }
            }

            // The bytes are written as they are; a null array makes WriteAllBytes throw, which the
            // catch below turns into false.
            byte[] data = connection.Document.Data;

            string filePath = FileUtils.Combine(directory, fileName);

            string newFileName = FileUtils.GetFileNameWithoutExtension(filePath);

            string fileExtension = FileUtils.GetExtension(filePath);

            // Existing files get numbered names in the form "name (i)extension", starting at 1;
            // after 99 taken names the loop stops and the write goes to the last candidate,
            // replacing it.
            int i = 0;
            while (File.Exists(filePath))
            {
                i++;
                if (i > 99)
                {
                    break;
                }

                filePath = FileUtils.Combine(directory, $"{newFileName} ({i}){fileExtension}");
            }

            try
            {
                if (filePath != null)
                {
                    File.WriteAllBytes(filePath, data);
                }
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return false;
            }

            return true;
        }

        private static byte[] ExportToBytesEmbeddedDataInConnection(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            return connection.Document.Data;
        }

        private static string ExportToFileEmbeddedDataInConnection(Connection connection, bool readOnly,
            string fileName)
        {
            if (connection == null)
            {
                return null;
            }

            // Only the file-name part is kept, so a full source path still lands directly in the
            // temp directory.
            var filename = Path.GetFileName(fileName);

            filename = FileUtils.Combine(FileManager.TempDirectory, filename);

            // Missing data produces an empty file rather than no file.
            var data = connection.Document.Data ?? new byte[0];

            if (File.Exists(filename))
            {
                // The read-only flag from an earlier export must be cleared or the delete would be
                // refused.
                FileUtils.SetFileReadOnly(filename, false);
                File.Delete(filename);
            }

            if (filename != null)
            {
                File.WriteAllBytes(filename, data);
                if (readOnly)
                {
                    FileUtils.SetFileReadOnly(filename, true);
                }
            }


            return filename;
        }

        private static string ExportToTextEmbeddedDataInConnection(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            // Decodes the embedded bytes as UTF-8 with no other encoding detection.
            return System.Text.Encoding.UTF8.GetString(connection.Document.Data);
        }

        /// <summary>
        /// Returns object, and an empty string when the connection has no descriptor; used only to
        /// build a fallback file name.
        /// </summary>
        private static object GetDocumentFileExtension(Connection connection)
        {
            DocumentTypeDescriptor descriptor = Find(connection);

            if (descriptor == null)
            {
                return string.Empty;
            }

            return descriptor.DefaultExtension;
        }

        private static bool IsValidWebUrl(string url)
        {
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                return false;
            }

            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) ||
                url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        private static void Load()
        {
            // Insertion order is lookup order for every first-match search above, so the position
            // of each new descriptor can change which one a shared extension or type resolves to.
            descriptors.Add(new DefaultDocumentTypeDescriptor());
            descriptors.Add(new WordDocumentTypeDescriptor());
            descriptors.Add(new ExcelDocumentTypeDescriptor());
            descriptors.Add(new PowerPointDocumentTypeDescriptor());
            descriptors.Add(new CertificateDocumentTypeDescriptor());
            descriptors.Add(new OneNoteDocumentTypeDescriptor());
            descriptors.Add(new PDFDocumentTypeDescriptor());
            descriptors.Add(new VisioDocumentTypeDescriptor());
            descriptors.Add(new TextPlainDocumentTypeDescriptor());
            descriptors.Add(new TextRtfDocumentTypeDescriptor());
            descriptors.Add(new ImageDocumentTypeDescriptor());
            descriptors.Add(new PhonebookDocumentTypeDescriptor());
            descriptors.Add(new SpreadsheetDocumentTypeDescriptor());
            descriptors.Add(new RichTextEditorDocumentTypeDescriptor());
            descriptors.Add(new VideoDocumentTypeDescriptor());
            descriptors.Add(new EmailDocumentTypeDescriptor());
            descriptors.Add(new HtmlDocumentTypeDescriptor());
            descriptors.Add(new HtmlEditorDocumentTypeDescriptor());
            descriptors.Add(new RDDDocumentTypeDescriptor());
            descriptors.Add(new TextEditorDocumentTypeDescriptor());
            descriptors.Add(new DaldevelDocumentationTypeDescriptor());
        }

        #endregion
    }
}
