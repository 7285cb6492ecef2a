using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The content of an .rdm file: the exported entries with their attachments and handbook
    /// pages. Serialized to XML or JSON, then optionally protected with a master key. Version 1 is
    /// the legacy form (a bare entry array wrapped on read), version 2 the current one; readers
    /// refuse anything newer. Its XML shares the root and entry elements of a bare entry array, so
    /// readers of either form (the personal and default-type .rdt files) read both.
    /// </summary>
    [XmlRoot("ArrayOfConnection")]
    public class RDMExport
    {
        public int Version { get; set; }

        /// <summary>
        /// The ID of the database the entries came from; empty when unknown. Importers compare it
        /// with their own to decide whether permissions still make sense.
        /// </summary>
        public string DatabaseID { get; set; } = string.Empty;

        [XmlElement("Connection")]
        public Connection[] Connections { get; set; }

        public AttachmentItem[] AttachmentItems { get; set; }

        public ConnectionHandbookPage[] ConnectionHandbookPages { get; set; }
    }
}
