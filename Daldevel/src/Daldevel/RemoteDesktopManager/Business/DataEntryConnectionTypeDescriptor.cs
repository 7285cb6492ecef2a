using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Base of the data entry kinds (credit card, bank, passport...). A kind lists the
    /// DataEntryConnection properties it exports to CSV; list kinds (alarms, door codes, others)
    /// export one row per item instead.
    /// </summary>
    public abstract class DataEntryConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract DataEntryConnectionType ConnectionType { get; }

        public override object TypeValue => ConnectionType;

        public override string TypeID => DataEntryConnectionTypeManager.GetTypeID(ConnectionType, SubType);

        public override string SvgName => SvgNames.DataEntry;

        public override ImagePaletteType ImagePaletteType => ImagePaletteType.DataEntry;

        /// <summary>
        /// Copy-to-clipboard actions of the kind beyond the standard ones; none by default.
        /// </summary>
        public virtual ConnectionCustomAction[] ClipboardCustomActions => Array.Empty<ConnectionCustomAction>();

        /// <summary>
        /// Property paths of DataEntryConnection (a dot reaches a sub-object) exported to CSV.
        /// </summary>
        protected abstract string[] CsvColumns { get; }

        public bool IsOfType(DataEntryConnectionType connectionType, string connectionSubType)
        {
            return connectionType == ConnectionType && SameSubType(SubType, connectionSubType);
        }

        public string[] GetCsvColumns(Connection connection) => CsvColumns;

        public int GetCsvRowCount(Connection connection)
        {
            var items = GetCsvItems(connection.DataEntry);
            return items == null ? 1 : items.Length;
        }

        /// <summary>
        /// The values of row index, or null when a list kind has no such item.
        /// </summary>
        public string[] GetCsvValues(Connection connection, int index)
        {
            var items = GetCsvItems(connection.DataEntry);
            if (items != null)
                return index >= 0 && index < items.Length ? new[] { items[index].Name, items[index].Value } : null;

            return CsvColumns.Select(path => ReadValue(connection.DataEntry, path)).ToArray();
        }

        /// <summary>
        /// The overview rows of the entry's values for this kind, one set per item of a list kind.
        /// Password fields are shown only when the export includes passwords.
        /// </summary>
        public IEnumerable<OverviewRow> ExportToHtml(Connection connection, HtmlExportParameters parameters, bool isSubConnection)
        {
            var columns = GetCsvColumns(connection);
            for (int i = 0; i < GetCsvRowCount(connection); i++)
            {
                var values = GetCsvValues(connection, i) ?? Array.Empty<string>();
                foreach (var (column, value) in columns.Zip(values))
                {
                    var name = column.Split('.').Last();
                    if (IsPasswordColumn(name) && parameters?.IncludeConnectionPassword != true)
                    {
                        continue;
                    }

                    yield return IsPasswordColumn(name)
                        ? new OverviewRowPassword { ClassName = name, Label = name, Value = value }
                        : new OverviewRow { ClassName = name, Label = name, Value = value };
                }
            }
        }

        /// <summary>
        /// The entry's values for this kind as XML elements named after their fields.
        /// </summary>
        public string ExportToXml(Connection connection)
        {
            var columns = GetCsvColumns(connection);
            var xml = new System.Text.StringBuilder();
            for (int i = 0; i < GetCsvRowCount(connection); i++)
            {
                foreach (var (column, value) in columns.Zip(GetCsvValues(connection, i) ?? Array.Empty<string>()))
                {
                    ExportXmlManager.AddXmlNode(xml, column.Split('.').Last(), value);
                }
            }

            return xml.ToString();
        }

        private static bool IsPasswordColumn(string name) => name.Contains("Password", StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The items of a list kind; null for kinds held in plain fields.
        /// </summary>
        protected virtual DataEntryItem[] GetCsvItems(DataEntryConnection dataEntry) => null;

        /// <summary>
        /// Column names of a list kind: the item's name and value.
        /// </summary>
        protected string[] ItemColumns => new[] { ConnectionType + "Name", ConnectionType + "Value" };

        protected override string GetName() => LocalizationManager.GetEnumText(ConnectionType);

        private static string ReadValue(object source, string path)
        {
            foreach (var part in path.Split('.'))
            {
                source = source?.GetType().GetProperty(part)?.GetValue(source);
            }
            return source?.ToString() ?? string.Empty;
        }
    }
}
