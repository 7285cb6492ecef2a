/*
 * Spreadsheet document kind edited in the application: its content can be embedded in the entry
 * but not kept as an external file, and it has no file filter.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: spreadsheet edited in the application.
    /// </summary>
    public class SpreadsheetDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.SpreadSheet;

        public override string[] Filter => System.Array.Empty<string>();

        public override bool SupportEmbedded => true;

        public override bool SupportExternal => false;
    }
}
