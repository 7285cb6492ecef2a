using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class HtmlExportManager
    {
        /// <summary>
        /// The "additional information" rows of an entry: when and by whom it was created and last
        /// changed, and when it expires. Empty values are left out.
        /// </summary>
        private static OverviewRow[] GenerateAdditionalInfoSectionRows(Connection connection, HtmlExportParameters parameters)
        {
            var rows = new List<OverviewRow>
            {
                new OverviewRow { ClassName = "CreatedOn", Label = UIResources.lblCreatedOn, Value = GetRowValueDate(connection.CreationDateTime, true) },
                new OverviewRow { ClassName = "CreatedBy", Label = UIResources.lblCreatedBy, Value = connection.CreatedBy },
                new OverviewRow { ClassName = "ModifiedOn", Label = UIResources.lblModifiedOn, Value = GetRowValueDate(connection.UpdateDateTime, true) },
                new OverviewRow { ClassName = "ModifiedBy", Label = UIResources.lblModifiedBy, Value = connection.UpdatedBy },
                new OverviewRow { ClassName = "Expiration", Label = UIResources.lblExpirationDate, Value = GetRowValueDate(connection.MetaInformation.Expiration, true) },
            };

            return rows.Where(x => !string.IsNullOrWhiteSpace(x.Value)).ToArray();
        }

        /// <summary>
        /// Adds a keyword row for each keyword of the information.
        /// </summary>
        private static void GenerateKeywords(Connection connection, ConnectionMetaInformation meta, List<OverviewRow> rows)
        {
            foreach (var keyword in KeywordsManager.GetKeywords(meta?.Keywords))
            {
                rows.Add(new OverviewRowKeyword { ClassName = "Keyword", Label = UIResources.lblKeywords, Value = keyword.Name });
            }
        }
    }
}
