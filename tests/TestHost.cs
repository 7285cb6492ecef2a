using Android.Content;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.Tests
{
    /// <summary>
    /// Does the Android host's part for the tests: one context over a fresh data folder.
    /// </summary>
    public static class TestHost
    {
        private static readonly object Gate = new object();

        public static Context Context
        {
            get
            {
                lock (Gate)
                {
                    return global::Android.App.Application.Context ??= new Context(Directory.CreateTempSubdirectory("daldevel-test").FullName, versionName: "2026.12.0");
                }
            }
        }

        /// <summary>
        /// Entries live in a local XML data source, added and selected as a user would when none
        /// is selected.
        /// </summary>
        public static void EnsureLocalDataSource()
        {
            if (ConnectionManager.DataSource != null)
            {
                return;
            }

            var dataSource = new XmlConnectionDataSource
            {
                ID = Guid.NewGuid(),
                Name = "Local",
                FileName = Path.Combine(Directory.CreateTempSubdirectory("daldevel-xml").FullName, "Connections.xml"),
            };
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Append(dataSource).ToArray();
            OptionManager.SaveOptionsSensitive();
            DataSourceManager.SelectDataSource(dataSource.ID);
        }
    }
}
