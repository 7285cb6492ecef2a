/*
 * Runs the MariaDB and MySQL data sources against a real MariaDB server reached over 127.0.0.1.
 * The server comes from MariaDbServer, which xUnit builds once for the class and hands to every
 * test. If the DALDEVEL_MARIADB_SOCKET environment variable names a socket, that running server is
 * used. Otherwise a server is started over a temporary folder and killed in Dispose. Each test
 * instance records the saved data sources, the selected one and the last data-source ID, and
 * Dispose writes them back and saves them, so data sources a test adds are not kept.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using MySqlConnector;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// The MariaDB server of the tests, on 127.0.0.1: the one .ci/run started (its socket in
    /// DALDEVEL_MARIADB_SOCKET), else one started here over a throwaway folder at a free port and
    /// stopped after. Its root signs in over the socket with no password; the data sources sign in
    /// over TCP as the user "daldevel".
    /// </summary>
    public sealed class MariaDbServer : IDisposable
    {
        /// <summary>
        /// Every start sets this as the password of the user "daldevel". Data sources that should
        /// connect are given it, and the refused case is given a different one.
        /// </summary>
        public const string Password = "daldevel-pw";

        /// <summary>The installed server program; null when none is installed.</summary>
        public static readonly string Binary = new[] { "/usr/sbin/mariadbd", "/usr/bin/mariadbd" }.FirstOrDefault(File.Exists);

        /// <summary>
        /// When this is set, the constructor starts no server, and Dispose leaves that server
        /// running.
        /// </summary>
        public static readonly string StartedSocket = Environment.GetEnvironmentVariable("DALDEVEL_MARIADB_SOCKET");

        /// <summary>
        /// Set only when the server was started here. Dispose checks it for null so that it never
        /// stops an outside server.
        /// </summary>
        private readonly Process process;
        private readonly string folder;

        public MariaDbServer()
        {
            Socket = StartedSocket;
            if (string.IsNullOrEmpty(Socket))
            {
                if (Binary == null)
                {
                    // Returns with Socket null and Port zero. MariaDbTheoryAttribute skips the
                    // server tests in this case. Returning instead of failing still lets the
                    // fixture be built, so the class's unreachable-server test can still run.
                    return;
                }

                // The data files, the socket and the error log all go under this fresh temporary
                // folder, and Dispose deletes it.
                folder = Directory.CreateTempSubdirectory("mariadb").FullName;
                Socket = Path.Combine(folder, "socket");
                string user = Environment.UserName;
                // Creates the system tables in the empty data folder. It waits for the installer
                // to exit so that the server never starts on a half-written folder.
                Process.Start("mariadb-install-db", $"--no-defaults --datadir={folder}/data --auth-root-authentication-method=normal --skip-test-db --user={user}").WaitForExit();
                // Binding to port 0 makes the system pick a free loopback port. The listener is
                // stopped right away so that the server can bind that port.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                // Nothing waits for the server process here. Readiness is detected below, when its
                // socket file appears.
                process = Process.Start(Binary, $"--no-defaults --datadir={folder}/data --socket={Socket} --port={port} --bind-address=127.0.0.1 --user={user} --log-error={folder}/log");
            }

            // The socket file exists once the server accepts connections. The fixture waits up to
            // 30 000 ms for it, then fails with the socket path in the message.
            Assert.True(SpinWait.SpinUntil(() => File.Exists(Socket), 30000), "MariaDB did not start: " + Socket);
            // CREATE OR REPLACE works whether or not the user already exists. On an outside server
            // this resets the password to Password every time.
            Admin("CREATE OR REPLACE USER daldevel IDENTIFIED BY '" + Password + "'");
            // The port is asked from the server instead of reused from above, so it is also known
            // for a server started outside. ExecuteScalar returns an object, so it is converted.
            Port = Convert.ToInt32(Admin("SELECT @@port"));
        }

        public string Socket { get; }

        public int Port { get; }

        /// <summary>An empty database of the name, which the user "daldevel" may use.</summary>
        public void CreateDatabase(string name)
        {
            // Dropping the database first makes every test start on an empty database, even on an
            // outside server that keeps its databases. The three statements run as one command,
            // and the grant lets "daldevel" use only this database.
            Admin($"DROP DATABASE IF EXISTS {name}; CREATE DATABASE {name}; GRANT ALL ON {name}.* TO daldevel");
        }

        public void Dispose()
        {
            // Only a server started here is killed. The method waits for it to exit before
            // deleting its folder, because the folder holds the server's open files.
            if (process != null)
            {
                process.Kill();
                process.WaitForExit();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Opens a new root connection over the Unix socket, with no password, for each call. It
        /// returns the first column of the first row, or null when the statement yields no rows.
        /// </summary>
        private object Admin(string sql)
        {
            var settings = new MySqlConnectionStringBuilder { Server = Socket, ConnectionProtocol = MySqlConnectionProtocol.UnixSocket, UserID = "root" };
            using var connection = new MySqlConnection(settings.ConnectionString);
            connection.Open();
            using var command = new MySqlCommand(sql, connection);
            return command.ExecuteScalar();
        }
    }

    /// <summary>A theory skipped, saying why, where no MariaDB server is installed or started.</summary>
    public sealed class MariaDbTheoryAttribute : TheoryAttribute
    {
        public MariaDbTheoryAttribute()
        {
            // Applies the same test the fixture constructor makes: the theory is skipped only when
            // there is neither an installed server program nor a started socket.
            if (MariaDbServer.Binary == null && string.IsNullOrEmpty(MariaDbServer.StartedSocket))
            {
                Skip = "No MariaDB server is installed: install Debian's mariadb-server (.ci/run does) to run the MariaDB and MySQL data-source tests.";
            }
        }
    }

    /// <summary>
    /// The collection gives the test the shared ProgramFixture. It also keeps these tests from
    /// running in parallel with other tests that change the same global option and connection
    /// state.
    /// </summary>
    [Collection("Program")]
    public class DatabaseDataSourceTests : IClassFixture<MariaDbServer>, IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so these initializers capture the global
        /// state just before every test, and Dispose restores it.
        /// </summary>
        private readonly IDataSourceService dataSources = ServiceContainer.Resolve<IDataSourceService>();
        private readonly BaseConnectionDataSource[] sources = OptionManager.OptionSensitive.DataSources;
        private readonly BaseConnectionDataSource selected = ConnectionManager.DataSource;
        private readonly Guid last = OptionManager.Options.LastDataSourceGuid;
        private readonly MariaDbServer server;

        public DatabaseDataSourceTests(ProgramFixture program, MariaDbServer server)
        {
            Assert.NotNull(program.Application.Client);
            this.server = server;
        }

        public void Dispose()
        {
            // Saving again after restoring the list removes the data sources the test appended
            // from the stored options as well.
            OptionManager.OptionSensitive.DataSources = sources;
            ConnectionManager.DataSource = selected;
            OptionManager.Options.LastDataSourceGuid = last;
            OptionManager.SaveOptionsSensitive();
        }

        /// <summary>A data source of the kind as a user adds it: the kind's defaults, then the server's address and the credentials.</summary>
        private DatabaseServerConnectionDataSource Add(string kind, string database, string password)
        {
            // FindType maps the kind's name to its data-source type. The cast fails for any kind
            // that is not a database-server data source.
            var dataSource = (DatabaseServerConnectionDataSource)Activator.CreateInstance(DataSourceTypeManager.FindType(kind));
            DataSourceTypeManager.SetDefaultSettings(dataSource);
            // Both kinds under test default to 3306. This assertion shows that SetDefaultSettings
            // applied the kind's defaults before the real port replaces them.
            Assert.Equal(3306, dataSource.Port);
            dataSource.Name = database;
            dataSource.Host = "127.0.0.1";
            dataSource.Port = server.Port;
            dataSource.Database = database;
            dataSource.UserName = "daldevel";
            dataSource.Password = password;
            // Appends the data source to the saved list and saves it, as adding one in the app
            // does. SelectDataSource and the later reload find it there by its ID.
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Append(dataSource).ToArray();
            OptionManager.SaveOptionsSensitive();
            return dataSource;
        }

        [MariaDbTheory]
        [InlineData("MariaDBConnectionDataSource", "vault_mariadb")]
        [InlineData("MySQLConnectionDataSource", "vault_mysql")]
        public void EntryAttachmentAndHandbookPageComeBackFromTheDatabaseAndAWrongPasswordIsRefused(string kind, string database)
        {
            server.CreateDatabase(database);
            var added = Add(kind, database, MariaDbServer.Password);
            var engine = DataSourceManager.SelectDataSource(added.ID);
            // A newly created, empty database reports that it needs an upgrade. UpgradeDatabase
            // returns true, and afterwards the check reports that none is needed.
            Assert.True(DataSourceManager.IsDatabaseUpgradeRequired(added));
            Assert.True(dataSources.UpgradeDatabase(engine));
            Assert.False(DataSourceManager.IsDatabaseUpgradeRequired(added));

            // ConnectionManager saves into the data source that SelectDataSource just made
            // current, which is the MariaDB database.
            var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "kept in " + database, Host = "files.example" };
            ConnectionManager.SaveConnection(null, entry);
            ConnectionManager.DataSource.Attachment.SaveAttachment(new AttachmentItem { ConnectionID = entry.ID, Title = "runbook.txt" }, Encoding.UTF8.GetBytes("steps"));
            // This attachment is private with the "handbook" subtype. The Single check on
            // GetAttachments below shows it is not listed among the public attachments. It is
            // found only through GetPrivateAttachments with Handbook.
            ConnectionManager.DataSource.Attachment.SaveAttachment(new AttachmentItem { ConnectionID = entry.ID, Title = "diagram.png", IsPrivate = true, PrivateSubType = "handbook" }, Encoding.UTF8.GetBytes("picture"));
            HandbookManager.SaveHandbookPagesToConnection(new[] { new ConnectionHandbookPage { Title = "Start", Content = "# Start here" } }, entry);

            // Reloading the sensitive options builds new data-source objects from what was saved.
            // The reads below therefore come back from the database and not from objects in
            // memory.
            OptionManager.LoadSensitiveOptions();
            var reopened = DataSourceManager.SelectDataSource(added.ID).DataSource;
            Assert.NotSame(added, reopened);
            Assert.IsType(added.GetType(), reopened);
            // Exactly one entry is expected because CreateDatabase started this test on an empty
            // database.
            var kept = Assert.Single(EngineCurrencyManager.DataSourceEngine.Connections);
            Assert.Equal(("kept in " + database, "files.example"), (kept.Name, kept.Host));
            var storage = reopened.Attachment;
            Assert.Equal("steps", Encoding.UTF8.GetString(storage.GetDocument(Assert.Single(storage.GetAttachments(kept)), true)));
            Assert.Equal("picture", Encoding.UTF8.GetString(storage.GetDocument(Assert.Single(storage.GetPrivateAttachments(kept, PrivateAttachmentType.Handbook)), true)));
            Assert.Equal("# Start here", Assert.Single(reopened.Handbook.GetHandbookPages(kept)).Content);

            // A second data source for the same database and user, but with a wrong password. It
            // is added the same way as the first.
            var refused = Add(kind, database, "wrong");
            Assert.False(refused.IsReady);
            Assert.Equal(MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials, refused.GetErrorMessageInformation());
            // The refused data source's engine loads no entries, even though the database holds
            // one.
            Assert.Empty(EngineCurrencyManager.Engine(refused).Connections);
        }

        [Fact]
        public void AnUnreachableServerIsLeftToTheConnectionLogicAndNotTriedAgainBeforeLogoff()
        {
            // Takes a free port and stops listening on it, so connecting to it is refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int closed = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var dataSource = new MySQLConnectionDataSource { Name = "Office MySQL", Host = "127.0.0.1", Port = closed, Database = "vault", UserName = "daldevel", Password = "pw" };

            // The first readiness check throws TryGoOfflineException, with the driver's
            // MySqlException as the inner exception.
            var error = Assert.Throws<TryGoOfflineException>(() => dataSource.IsReady);
            Assert.IsType<MySqlException>(error.InnerException);
            // A second check returns false without throwing, and reports the same message. The
            // failure is remembered, and the server is not tried again.
            Assert.False(dataSource.IsReady);
            Assert.Equal(error.Message, dataSource.GetErrorMessageInformation());

            // Logoff clears the remembered failure, so the next check connects again and throws
            // again.
            dataSource.Logoff(false, false);
            Assert.Throws<TryGoOfflineException>(() => dataSource.IsReady);
        }
    }
}
