using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public abstract partial class BaseConnectionDataSource
    {
        /// <summary>The attachments of the entries; kinds without attachment storage refuse every call.</summary>
        [XmlIgnore]
        public virtual DataSourceAttachment Attachment => DataSourceAttachment.Unsupported;

        /// <summary>The documentation (handbook) pages of the entries.</summary>
        [XmlIgnore]
        public virtual DataSourceHandbook Handbook => DataSourceHandbook.Unsupported;

        /// <summary>Fills the protected fields of an attachment entry; see <see cref="ResolvePasswords(Connection)"/>.</summary>
        public virtual void ResolvePasswords(Connection connection, AttachmentItem attachment)
        {
            ResolvePasswords(connection);
        }
    }

    /// <summary>
    /// Attachment storage of a data source. This base serves kinds that keep none: IsSupported is
    /// false and each operation throws NotSupportedException.
    /// </summary>
    public class DataSourceAttachment
    {
        public static readonly DataSourceAttachment Unsupported = new DataSourceAttachment();

        public virtual bool IsSupported => false;

        public virtual byte[] GetDocument(AttachmentItem attachment, bool throwOnError)
        {
            throw new NotSupportedException("This data source keeps no attachments.");
        }

        /// <summary>The attachments of the entry that are not private (those the user added).</summary>
        public virtual SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
        {
            throw new NotSupportedException("This data source keeps no attachments.");
        }

        public virtual SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType type)
        {
            throw new NotSupportedException("This data source keeps no attachments.");
        }

        public virtual void SaveAttachment(AttachmentItem attachment, byte[] data)
        {
            throw new NotSupportedException("This data source keeps no attachments.");
        }

        /// <summary>The type of a private attachment: handbook pictures by their "handbook" sub type, the others Default.</summary>
        protected static PrivateAttachmentType TypeOf(AttachmentItem attachment)
        {
            return string.Equals(attachment.PrivateSubType, "handbook", StringComparison.OrdinalIgnoreCase) ? PrivateAttachmentType.Handbook : PrivateAttachmentType.Default;
        }
    }

    /// <summary>
    /// Handbook storage of a data source. This base serves kinds that keep none: IsSupported is
    /// false and reading or saving a page throws NotSupportedException. Kinds that keep pages
    /// read an entry's through <see cref="Read"/>.
    /// </summary>
    public class DataSourceHandbook
    {
        public static readonly DataSourceHandbook Unsupported = new DataSourceHandbook();

        public virtual bool IsSupported => false;

        public virtual ConnectionHandbookPage[] GetHandbookPages(Connection connection)
        {
            return Read(connection.ID);
        }

        public virtual ConnectionHandbookPage[] GetAllConnectionHandbookPagesForExport(Guid[] connectionIds)
        {
            return (connectionIds ?? Array.Empty<Guid>()).SelectMany(Read).ToArray();
        }

        /// <summary>Stores the pages as pages of the entry, replacing a stored page with the same ID.</summary>
        public virtual void SaveHandbookPages(Connection connection, ConnectionHandbookPage[] pages)
        {
            throw new NotSupportedException("This data source keeps no handbook.");
        }

        /// <summary>The pages of the entry with the ID.</summary>
        protected virtual ConnectionHandbookPage[] Read(Guid connectionId)
        {
            throw new NotSupportedException("This data source keeps no handbook.");
        }
    }
}
