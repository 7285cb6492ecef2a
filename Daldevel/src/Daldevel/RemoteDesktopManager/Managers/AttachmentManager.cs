using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The files attached to entries, read through the attachment storage of the entry's data
    /// source. A document entry stored "in the private cache" keeps its content as a private
    /// attachment of its own; a null engine means the current data source's.
    /// </summary>
    public static class AttachmentManager
    {
        public static bool CanView(Connection connection)
        {
            return EngineCurrencyManager.EngineOrDefault(connection)?.Role.HasAccess(connection, SecurityRoleRight.ViewAttachment) == true;
        }

        /// <summary>
        /// Adding, changing or deleting an attachment is an edit of the entry.
        /// </summary>
        public static bool CanAddEditDelete(Connection connection)
        {
            return EngineCurrencyManager.EngineOrDefault(connection)?.Role.HasAccess(connection, SecurityRoleRight.Edit) == true;
        }

        /// <summary>
        /// The entry's attachments, without their data; none when the data source keeps no
        /// attachments.
        /// </summary>
        public static SortableBindingList<AttachmentItem> GetAttachments(Connection connection, ConnectionEngine engine)
        {
            var storage = GetStorage(engine ?? EngineCurrencyManager.EngineOrDefault(connection));
            return storage == null || connection == null ? new SortableBindingList<AttachmentItem>() : storage.GetAttachments(connection);
        }

        /// <summary>
        /// The private attachment that holds the entry's document: the one with the sub type, or
        /// the first one for an empty sub type. Null when there is none; with throwOnError false a
        /// failing read is logged and gives null too.
        /// </summary>
        public static AttachmentItem GetEmbeddedAttachment(ConnectionEngine engine, string connectionId, string subType, bool throwOnError = true)
        {
            return GetPrivateAttachment(engine, connectionId, PrivateAttachmentType.Default, subType, throwOnError);
        }

        public static byte[] ExportToBytesEmbeddedAttachment(ConnectionEngine engine, string connectionId)
        {
            engine ??= EngineCurrencyManager.DataSourceEngine;
            var attachment = GetEmbeddedAttachment(engine, connectionId, string.Empty);
            return attachment == null ? null : GetStorage(engine).GetDocument(attachment, true);
        }

        /// <summary>
        /// Writes the entry's document to a temp file named fileName and returns its path, null
        /// when there is no document.
        /// </summary>
        public static string ExportToFileEmbeddedAttachment(ConnectionEngine engine, string connectionId, PrivateAttachmentType type, bool readOnly, string fileName, string offlineData)
        {
            var data = GetDocumentData(engine, connectionId, type, offlineData);
            if (data == null)
            {
                return null;
            }

            string tempFileName = FileUtils.Combine(FileManager.TempDirectory, Path.GetFileName(fileName));

            // A previous export may be read-only; the flag is cleared so it can be replaced.
            if (File.Exists(tempFileName))
            {
                FileUtils.SetFileReadOnly(tempFileName, false);
                File.Delete(tempFileName);
            }

            File.WriteAllBytes(tempFileName, data);
            if (readOnly)
            {
                FileUtils.SetFileReadOnly(tempFileName, true);
            }

            return tempFileName;
        }

        /// <summary>
        /// The entry's document as UTF-8 text; null when there is none.
        /// </summary>
        public static string ExportToTextEmbeddedAttachment(ConnectionEngine engine, string connectionId, PrivateAttachmentType type, string offlineData)
        {
            var data = GetDocumentData(engine, connectionId, type, offlineData);
            return data == null ? null : Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Writes the attachment into the folder attachmentPath under path, with its file name; an
        /// existing file is kept and "name (1).ext" ... "name (99).ext" tried instead.
        /// </summary>
        public static bool ExportFileToDestination(AttachmentItem attachment, string path, string attachmentPath)
        {
            if (attachment == null)
            {
                return false;
            }

            try
            {
                var data = attachment.AttachmentData is { Length: > 0 } ? attachment.AttachmentData : GetStorage(EngineCurrencyManager.DataSourceEngine)?.GetDocument(attachment, true);
                if (data == null)
                {
                    return false;
                }

                string directory = DirectoryUtils.EnsureDirectory(Path.Combine(path, attachmentPath ?? string.Empty));
                string fileName = FileUtils.TrimIllegalFileChars(string.IsNullOrEmpty(attachment.Document?.Filename) ? attachment.Title : Path.GetFileName(attachment.Document.Filename));
                string filePath = Path.Combine(directory, fileName);
                for (int i = 1; File.Exists(filePath) && i <= 99; i++)
                {
                    filePath = Path.Combine(directory, $"{Path.GetFileNameWithoutExtension(fileName)} ({i}){Path.GetExtension(fileName)}");
                }

                File.WriteAllBytes(filePath, data);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return false;
            }
        }

        /// <summary>
        /// The attachments of the entries of the current vault, for an export: those the user
        /// added and, with includePrivate, the pictures of their handbook pages; with includeData
        /// each carries its file.
        /// </summary>
        public static SortableBindingList<AttachmentItem> GetHubAttachmentsForExport(Guid[] connectionIds, bool includeData, bool includePrivate)
        {
            var result = new SortableBindingList<AttachmentItem>();
            var engine = EngineCurrencyManager.CurrentUIEngine;
            var storage = GetStorage(engine);
            if (storage == null || connectionIds == null)
            {
                return result;
            }

            foreach (var connection in connectionIds.Select(engine.FindConnection).Where(c => c != null))
            {
                var attachments = storage.GetAttachments(connection).ToList();
                if (includePrivate)
                {
                    attachments.AddRange(storage.GetPrivateAttachments(connection, PrivateAttachmentType.Handbook));
                }

                foreach (var attachment in attachments)
                {
                    if (includeData)
                    {
                        attachment.AttachmentData = storage.GetDocument(attachment, false);
                    }

                    result.Add(attachment);
                }
            }

            return result;
        }

        /// <summary>
        /// The document from the data source; offline, or when the data source has none, the copy
        /// kept with the entry (base64).
        /// </summary>
        private static byte[] GetDocumentData(ConnectionEngine engine, string connectionId, PrivateAttachmentType type, string offlineData)
        {
            engine ??= EngineCurrencyManager.DataSourceEngine;
            var attachment = engine == null || engine.IsOffline ? null : GetPrivateAttachment(engine, connectionId, type, string.Empty, true);
            if (attachment != null)
            {
                return GetStorage(engine).GetDocument(attachment, true);
            }

            return string.IsNullOrEmpty(offlineData) ? null : offlineData.DecodeBase64();
        }

        private static AttachmentItem GetPrivateAttachment(ConnectionEngine engine, string connectionId, PrivateAttachmentType type, string subType, bool throwOnError)
        {
            engine ??= EngineCurrencyManager.DataSourceEngine;
            var storage = GetStorage(engine);
            var connection = engine?.FindConnection(connectionId);
            if (storage == null || connection == null)
            {
                return null;
            }

            try
            {
                var attachments = storage.GetPrivateAttachments(connection, type);
                return string.IsNullOrEmpty(subType)
                    ? attachments.FirstOrDefault()
                    : attachments.FirstOrDefault(a => string.Equals(a.PrivateSubType, subType, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex) when (!throwOnError)
            {
                LogManager.LogSilentError(ex);
                return null;
            }
        }

        /// <summary>
        /// The attachment storage of the engine's data source; null when it keeps none.
        /// </summary>
        private static DataSourceAttachment GetStorage(ConnectionEngine engine)
        {
            var storage = engine?.DataSource.Attachment;
            return storage != null && storage.IsSupported ? storage : null;
        }
    }
}
