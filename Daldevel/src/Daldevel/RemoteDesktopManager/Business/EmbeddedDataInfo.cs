namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The embedded attachment of a document entry: its kind and, when held with the entry, its data.</summary>
    [Serializable]
    public class EmbeddedDataInfo
    {
        public string SubType { get; set; } = string.Empty;

        public string Data { get; set; }
    }
}
