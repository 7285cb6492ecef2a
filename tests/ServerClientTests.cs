/*
 * Drives an RDMS data source of the running program against an in-process RdmsServer. Each test
 * adds a data source through TestHost, then checks sign-in, entry storage, or how the client maps
 * HTTP failures, asserting on both the client and the server's recorded state. The constructor
 * registers the one user every test signs in as. Dispose removes every RDMSConnectionDataSource
 * from the program's option list before stopping the server, so sources from one test do not carry
 * over into the next test of the shared "Program" collection.
 */
using System.Net;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Servers;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// The server data source of the started program against the stand-in server.
    /// </summary>
    [Collection("Program")]
    public class ServerClientTests : IDisposable
    {
        /// <summary>
        /// A new server for each test, because xUnit builds a new instance of the class for every
        /// test it runs.
        /// </summary>
        private readonly RdmsServer server = new RdmsServer();

        public ServerClientTests(ProgramFixture program)
        {
            server.AddUser("alice", "s3cret");
        }

        public void Dispose()
        {
            // The option list is shared across the collection and outlives this instance.
            // Filtering it keeps any data sources that are not server sources, while dropping the
            // ones the tests added.
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Where(d => d is not RDMSConnectionDataSource).ToArray();
            server.Dispose();
        }

        /// <summary>A server data source as a user adds it to the program's sources.</summary>
        private RDMSConnectionDataSource AddDataSource(string password) => TestHost.AddServerDataSource(server.Address, "alice", password);

        [Fact]
        public void LegacySignInIsLoggedAndLogOutAndAWrongPasswordIsRefused()
        {
            // A correct password leaves the source ready, puts exactly one signed-in user on the
            // server, and makes the manager report the source as online.
            var dataSource = AddDataSource("s3cret");
            Assert.True(dataSource.IsReady);
            Assert.Equal(new[] { "alice" }, server.SignedIn);
            Assert.True(DataSourceManager.IsDataSourceOnline(dataSource));

            // The client is captured before logging off so that its own session check can still be
            // made afterwards.
            var client = dataSource.Client;
            dataSource.Logoff(false, false);
            Assert.Empty(server.SignedIn);
            Assert.False(client.IsLogged().Data);
            Assert.False(DataSourceManager.IsDataSourceOnline(dataSource));

            // A refused sign-in leaves no client, a user-facing error message, and an engine with
            // no connections loaded.
            var refused = AddDataSource("wrong");
            Assert.False(refused.IsReady);
            Assert.Null(refused.Client);
            Assert.Equal("The user name or the password is not valid.", refused.GetErrorMessageInformation());
            Assert.Empty(EngineCurrencyManager.Engine(refused).Connections);
        }

        [Fact]
        public void AnEntrySavedReadListedAndDeleted()
        {
            var dataSource = AddDataSource("s3cret");
            var engine = EngineCurrencyManager.Engine(dataSource);
            var entry = new Connection { Name = "web", Group = "Prod", ConnectionType = ConnectionType.RDPConfigured };
            // The engine save has to reach the server. The raw client read below confirms it by
            // reading the JSON name back as a dynamic value.
            engine.SaveConnection(entry);

            dynamic read = dataSource.Client.GetConnection(entry.ID).Data;
            Assert.Equal("web", (string)read.name);

            // A second source for the same user loads its own connection list, so finding the
            // entry there shows it was stored on the server.
            var other = AddDataSource("s3cret");
            var listed = EngineCurrencyManager.Engine(other).Connections.Single(c => c.ID == entry.ID);
            Assert.Equal(("web", "Prod", ConnectionType.RDPConfigured), (listed.Name, listed.Group, listed.ConnectionType));

            engine.DeleteConnection(entry);
            Assert.Equal(SaveResult.NotFound, dataSource.Client.GetConnection(entry.ID).Result);
            // Deleting an entry that is already gone is expected to throw rather than return a
            // result.
            Assert.Throws<InvalidOperationException>(() => engine.DeleteConnection(entry));
        }

        [Fact]
        public void ErrorsTheClientMaps()
        {
            var dataSource = AddDataSource("s3cret");
            Assert.True(dataSource.IsReady);
            var client = dataSource.Client;

            // Failure sets a status, content type and body for the server to answer with. Each
            // pair of lines below sets one and checks the result the client maps it to.
            server.Failure = (HttpStatusCode.Unauthorized, "text/plain", string.Empty);
            Assert.Equal(SaveResult.AuthenticationError, client.DeleteConnection(Guid.NewGuid().ToString()).Result);
            // A 302 redirect to a login path is treated like a 401, as an authentication error.
            server.Failure = (HttpStatusCode.Found, "text/html", "/login?ReturnUrl=%2Fapi");
            Assert.Equal(SaveResult.AuthenticationError, client.DeleteConnection(Guid.NewGuid().ToString()).Result);

            // Other error statuses map to Error, and the message is the status's reason phrase
            // rather than the response body.
            server.Failure = (HttpStatusCode.InternalServerError, "text/plain", "boom");
            var failed = client.DeleteConnection(Guid.NewGuid().ToString());
            Assert.Equal((SaveResult.Error, "Internal Server Error"), (failed.Result, failed.ErrorMessage));

            // An HTML page on a 200 is read as a sign-in page, so it is an authentication error.
            // Plain text on a 200 throws instead, and empty JSON yields null.
            server.Failure = (HttpStatusCode.OK, "text/html", "<html><body>Sign in</body></html>");
            Assert.Equal(SaveResult.AuthenticationError, client.GetConnection(Guid.NewGuid()).Result);

            server.Failure = (HttpStatusCode.OK, "text/plain", "Unexpected exception");
            Assert.Throws<WebException>(() => client.GetConnection(Guid.NewGuid()));

            server.Failure = (HttpStatusCode.OK, "application/json", string.Empty);
            Assert.Null(client.GetConnection(Guid.NewGuid()));

            // A server that never answers fails after the client's own timeout.
            var silent = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            // Port 0 lets the operating system pick a free port. The listener is never accepted
            // from or answered, so the client only gets a connection that stays silent.
            silent.Start();
            var watch = System.Diagnostics.Stopwatch.StartNew();
            // The client is built directly with timeout: 1. The elapsed-time bound checks that the
            // call gave up on its own rather than hanging.
            Assert.NotNull(Record.Exception(() => new Daldevel.Server.ApiWrapper.RDMSWebClient("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port, (_, _) => { }, timeout: 1).GetConnection(Guid.NewGuid())));
            Assert.InRange(watch.Elapsed.TotalSeconds, 0, 10);
            silent.Stop();
        }
    }
}
