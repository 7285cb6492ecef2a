namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The settings of a document entry (<see cref="Connection.Document"/>): where the document is and, when embedded, its bytes.</summary>
    [Serializable]
    public class DocumentConnection
    {
        public DocumentConnectionType DocumentType { get; set; }

        public string ConnectionSubType { get; set; } = string.Empty;

        public DocumentDataMode DocumentDataMode { get; set; }

        /// <summary>The file name or the URL of a linked document.</summary>
        public string Filename { get; set; } = string.Empty;

        /// <summary>The document itself when it is embedded in the entry.</summary>
        public byte[] Data { get; set; }

        /// <summary>The size of the document in bytes.</summary>
        public long Size { get; set; }

        public bool AllowExport { get; set; } = true;

        public bool UseWebDefaultCredentials { get; set; }
    }
}
