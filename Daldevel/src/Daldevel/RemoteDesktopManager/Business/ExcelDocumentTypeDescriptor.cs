/*
 * Declares spreadsheet workbooks as a document kind, giving its document type and the file
 * extensions it accepts.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: spreadsheet workbooks.
    /// </summary>
    public class ExcelDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Excel;

        /// <summary>
        /// Extensions are listed without dots; each read builds a new array.
        /// </summary>
        public override string[] Filter => new[] { "xlsx", "xls", "xlsm", "xlsb", "xltx", "xlt", "ods", "csv" };
    }
}
