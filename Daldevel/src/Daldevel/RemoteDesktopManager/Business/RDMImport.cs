namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a set of import files brought in: the entries, gathered from every file, with the
    /// attachments and handbook pages that go with them.
    /// </summary>
    public class RDMImport
    {
        public Connection[] Connections { get; set; } = System.Array.Empty<Connection>();

        public AttachmentItem[] AttachmentItems { get; set; } = System.Array.Empty<AttachmentItem>();

        public ConnectionHandbookPage[] ConnectionHandbookPages { get; set; } = System.Array.Empty<ConnectionHandbookPage>();
    }
}
