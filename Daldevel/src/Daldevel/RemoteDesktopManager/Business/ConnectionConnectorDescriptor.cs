using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What a session kind's connector shows of an entry in the overview export: the values of
    /// the kind's columns, the password left out.
    /// </summary>
    public class ConnectionConnectorDescriptor
    {
        public ConnectionConnectorDescriptor(ConnectionTypeDescriptor descriptor)
        {
            Descriptor = descriptor;
        }

        public ConnectionTypeDescriptor Descriptor { get; }

        public IEnumerable<OverviewRow> ExportToHtml(Connection connection, HtmlExportParameters parameters, bool isSubConnection)
        {
            var columns = Descriptor.GetCsvColumns(connection);
            var values = Descriptor.GetCsvValues(connection, false);
            return columns.Zip(values, (column, value) => new OverviewRow { ClassName = column, Label = column, Value = value })
                .Where(row => row.ClassName != "Password");
        }
    }
}
