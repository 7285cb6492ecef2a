using Android.Content;
using Daldevel.RemoteDesktopManager.Droid;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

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
        /// A server data source as a user adds it to the program's sources; when <paramref name="ready"/>
        /// is given, whether it signs in is checked against it.
        /// </summary>
        public static RDMSConnectionDataSource AddServerDataSource(string address, string userName, string password, bool? ready = null)
        {
            var dataSource = new RDMSConnectionDataSource { ID = Guid.NewGuid(), Name = "Server", Host = address, UserName = userName, Password = password };
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Append(dataSource).ToArray();
            var added = (RDMSConnectionDataSource)DataSourceManager.FindDataSource(dataSource.ID);
            if (ready is bool signedIn)
            {
                Assert.Equal(signedIn, added.IsReady);
            }

            return added;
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
