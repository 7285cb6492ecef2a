using Android.Content;
using Daldevel.RemoteDesktopManager.Droid;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.Tests
{
    /// <summary>
    /// The program started once for the tests by the host example (App/Program.cs), over a fresh
    /// data folder: its context, application and launcher activity.
    /// </summary>
    public static class TestHost
    {
        private static readonly object Gate = new object();

        private static (MainApplication Application, MainActivity Activity)? started;

        public static (MainApplication Application, MainActivity Activity) Started
        {
            get
            {
                lock (Gate)
                {
                    return started ??= Program.Start(Directory.CreateTempSubdirectory("daldevel-test").FullName);
                }
            }
        }

        public static Context Context
        {
            get
            {
                _ = Started;
                return global::Android.App.Application.Context;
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
