using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A file attached to an entry. Private attachments hold the content of a document entry or,
    /// with the "handbook" sub type, a picture of a handbook page. Written into .rdm exports with
    /// its data.
    /// </summary>
    public class AttachmentItem
    {
        public Guid ID { get; set; } = Guid.NewGuid();

        public Guid ConnectionID { get; set; }

        public string Title { get; set; } = string.Empty;

        public bool IsPrivate { get; set; }

        /// <summary>
        /// The kind of private attachment ("handbook" for handbook pictures); empty otherwise.
        /// </summary>
        public string PrivateSubType { get; set; } = string.Empty;

        /// <summary>
        /// The document settings of the attachment (export permission and the like).
        /// </summary>
        public DocumentConnection Document { get; set; } = new DocumentConnection();

        public byte[] AttachmentData { get; set; } = Array.Empty<byte>();

        public string CreatedBy { get; set; } = string.Empty;

        public DateTime CreationDate { get; set; }

        public DateTime ModifiedDate { get; set; }

        public string ModifiedUsername { get; set; } = string.Empty;

        public string ModifiedLoggedUsername { get; set; } = string.Empty;
    }
}
