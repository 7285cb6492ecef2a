using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The documentation (handbook) pages of entries, kept by the data source.
    /// </summary>
    public static class HandbookManager
    {
        /// <summary>
        /// Stores the pages as pages of the entry, in the data source of the engine (of the
        /// entry's when null). Nothing is stored when there is no page or the data source keeps
        /// no handbook.
        /// </summary>
        public static void SaveHandbookPagesToConnection(ConnectionHandbookPage[] pages, Connection connection, ConnectionEngine engine = null)
        {
            if (pages == null || pages.Length == 0 || connection == null)
            {
                return;
            }

            var handbook = (engine ?? EngineCurrencyManager.EngineOrDefault(connection))?.DataSource.Handbook;
            if (handbook == null || !handbook.IsSupported)
            {
                return;
            }

            foreach (var page in pages)
            {
                page.ConnectionID = connection.IDString;
            }

            handbook.SaveHandbookPages(connection, pages);
        }
    }
}
