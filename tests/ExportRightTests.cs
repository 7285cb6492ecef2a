/*
 * Signs in to a local RdmsServer as different users and checks what the server data source
 * enforces from that sign-in. Exports succeed only with the export right and are logged per user,
 * imports stop on an expired subscription, and opens stop when a before-connect tool or a VPN
 * credential may not be executed. It also checks that user settings saved to the server are read
 * back. Each test builds its source with Select, which appends it to the option data sources and
 * selects it. Dispose puts back the data sources, current source and last-used id captured at
 * construction, then disposes the server.
 */
using Android.App;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Servers;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// What the server data source takes from the stand-in server at sign-in: the export and execute
    /// rights and the subscription's expiry, checked by the program's export, import and open, and
    /// the user's own settings.
    /// </summary>
    [Collection("Program")]
    public class ExportRightTests : IDisposable
    {
        /// <summary>
        /// One server per test, since xUnit builds a new class instance for each fact; both users
        /// are added to it in the constructor.
        /// </summary>
        private readonly RdmsServer server = new RdmsServer();
        /// <summary>
        /// Captured at construction, before any test changes them, so Dispose can restore the
        /// global data-source list, selection and last-used id.
        /// </summary>
        private readonly BaseConnectionDataSource[] sources = OptionManager.OptionSensitive.DataSources;
        private readonly BaseConnectionDataSource selected = ConnectionManager.DataSource;
        private readonly Guid last = OptionManager.Options.LastDataSourceGuid;
        /// <summary>
        /// A new, uniquely named folder per test instance under the app's files directory, so one
        /// test's export and import files never meet another's.
        /// </summary>
        private readonly string folder = Directory.CreateDirectory(Path.Combine(TestHost.Context.FilesDir.AbsolutePath, "right-" + Guid.NewGuid().ToString("N"))).FullName;

        public ExportRightTests(ProgramFixture program)
        {
            // Neither user is an administrator, so the export right alone separates them.
            server.AddUser("eve", "pw-1", administrator: false, canExport: false);
            server.AddUser("ann", "pw-2", administrator: false, canExport: true);
        }

        public void Dispose()
        {
            // Undoes what Select did, whichever source the test selected last.
            OptionManager.OptionSensitive.DataSources = sources;
            ConnectionManager.DataSource = selected;
            OptionManager.Options.LastDataSourceGuid = last;
            server.Dispose();
        }

        /// <summary>A server data source for the user, selected as the current one.</summary>
        private RDMSConnectionDataSource Select(string userName, string password)
        {
            // A new id on every call, so a second Select in one test selects a different data
            // source from the first.
            var dataSource = new RDMSConnectionDataSource { ID = Guid.NewGuid(), Name = "Server", Host = server.Address, UserName = userName, Password = password };
            // Appended to the list captured at construction, not to the current one, so each call
            // replaces the previous call's source instead of adding to it.
            OptionManager.OptionSensitive.DataSources = sources.Append(dataSource).ToArray();
            // A null selection fails the test at once, and IsReady confirms the sign-in went
            // through before any right is checked.
            Assert.NotNull(DataSourceManager.SelectDataSource(dataSource.ID));
            Assert.True(dataSource.IsReady);
            return dataSource;
        }

        [Fact]
        public void AnExportIsRefusedWithoutTheServersExportRightAndLoggedWithIt()
        {
            var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "right-1", Host = "right-host" };
            // The same entry is exported by each user in turn; only the user with the export right
            // should get files.
            foreach (var (user, password, allowed) in new[] { ("eve", "pw-1", false), ("ann", "pw-2", true) })
            {
                var source = Select(user, password);
                var csv = Path.Combine(folder, user + ".zip");
                var html = Path.Combine(folder, user + ".html");
                ImportExportManager.ExportConnectionToCsvFile(new[] { entry }, csv, "Zip-Pass1");
                ImportExportManager.ExportConnectionToHtmlFile(new[] { entry }, html, "Zip-Pass1");
                // Both exports produce a file or neither does; the tuple checks both in one
                // assertion.
                Assert.Equal((allowed, allowed), (File.Exists(csv), File.Exists(html)));
                // The log is read back from the server through the signed-in client, filtered by
                // the entry's id.
                var logged = source.Client.GetLogEntries(new Daldevel.RemoteDesktopManager.Business.Entities.LogFilterEntity { ConnectionID = entry.ID }).Data;
                // Counting by user keeps the two passes apart: two entries, one per export, for
                // the allowed user, and none for the refused one.
                Assert.Equal(allowed ? 2 : 0, logged.Count(l => l.Action == "Exported" && l.UserName == user));
            }
        }

        [Fact]
        public void AnImportIsRefusedOnAnExpiredSubscription()
        {
            var rdp = Path.Combine(folder, "in.rdp");
            File.WriteAllText(rdp, "full address:s:rdp-host\r\n");
            // Set before Select, so this expiry is what the server reports at this sign-in.
            server.SubscriptionExpires = DateTime.UtcNow.AddDays(-1);
            var dataSource = Select("ann", "pw-2");
            // The import reports failure, the last alert shown gives the expired message, and
            // nothing reaches the engine.
            Assert.False(ImportExportManager.ImportOrLinkFiles(new[] { rdp }, null, false, engine: dataSource.Engine));
            Assert.Equal("The subscription of this data source has expired. Renew it to add or import entries.", AlertDialog.Shown[^1].Message);
            Assert.Empty(dataSource.Engine.Connections);

            // The renewed expiry is picked up by signing in again.
            server.SubscriptionExpires = DateTime.UtcNow.AddDays(30);
            dataSource = Select("ann", "pw-2");
            Assert.True(ImportExportManager.ImportOrLinkFiles(new[] { rdp }, null, false, engine: dataSource.Engine));
            Assert.Equal("rdp-host", dataSource.Engine.Connections.Single().Host);
        }

        [Fact]
        public void ABeforeConnectEventRunningAToolTheUserMayNotExecuteStopsTheOpen()
        {
            // Selects the user who is not in the only role the tool's custom permission allows to
            // execute.
            Select("eve", "pw-1");
            var tool = new Connection { ConnectionType = ConnectionType.MacroScript, Name = "restricted" };
            tool.Tools.ConnectionType = SessionToolConnectionType.CommandLine;
            tool.Security.Permissions = new[] { new ConnectionPermission { Right = SecurityRoleRight.CanExecute, Override = SecurityRoleOverride.Custom, Roles = new[] { "ann" } } };
            ConnectionManager.SaveConnection(null, tool);
            var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "guarded", Host = "127.0.0.1" };
            // Before connecting, the entry runs the tool by its id; the refusal makes
            // OpenConnection return null instead of a session.
            entry.Events.BeforeConnection = new ConnectionEventInfo { EventType = ConnectionEventType.ExecuteConnection, MacroScriptConnectionID = tool.IDString };
            Assert.Null(ConnectionManager.OpenConnection(entry));

            // A VPN credential the user may not execute is refused before its secrets are read.
            var credential = new Connection { ConnectionType = ConnectionType.Credential, Name = "vpn login", Security = { Permissions = tool.Security.Permissions } };
            credential.Credentials.UserName = "vpn-user";
            ConnectionManager.SaveConnection(null, credential);
            // Linked by id; OpenVPN returns null and the entry's VPN user name stays empty, so the
            // credential's user name was never copied onto it.
            entry.VPN.VPNCredentialConnectionID = credential.IDString;
            Assert.Null(VPNManager.OpenVPN(entry));
            Assert.True(string.IsNullOrEmpty(entry.VPN.UserName));
        }

        [Fact]
        public void TheUsersOwnSettingsAreSavedToTheServerAndWinOverTheOptionsAtTheNextSignIn()
        {
            // The option starts off, so the check after the second sign-in can only pass through
            // the server-side setting.
            var source = Select("ann", "pw-2");
            Assert.False(OptionManager.Options.TreeViewHideArchivedEntries);
            // A setting is keyed by the option's property name and holds its value as text, here
            // bool.TrueString.
            DataSourceManager.UserSettings.Values = new[] { new DataSourceUserSetting { Name = nameof(Daldevel.RemoteDesktopManager.Business.Options.Option.TreeViewHideArchivedEntries), Value = bool.TrueString } };
            DataSourceManager.SaveUserSettings(source.Engine);

            // Signing in again reads the saved settings back; the option saved as true reports
            // true, while the one with no saved setting stays false.
            Select("ann", "pw-2");
            Assert.True(OptionManager.GetTreeViewHideArchivedEntries());
            Assert.False(OptionManager.GetTreeViewHideDisabledEntries());
        }

        [Fact]
        public void APamAccountCheckedOutOnTheServerIsShownCheckedOutInItsOverview()
        {
            var source = Select("ann", "pw-2");
            // The account is saved on the server first, and the local entry below reuses its id.
            var account = new Daldevel.Server.Pam.Dto.PamCredential { ID = Guid.NewGuid(), Name = "root" };
            Assert.Equal(SaveResult.Success, source.Client.SavePamCredential(account).Result);
            var entry = new Connection { ID = account.ID, ConnectionType = ConnectionType.Pam, Name = "root" };
            var parameters = new HtmlExportParameters { Mode = HtmlExportMode.File };
            // Before the checkout the HTML overview has no checkout line; after the server
            // checkout it names the signed-in user.
            Assert.DoesNotContain("Checked out by", HtmlExportManager.Export(new List<Connection> { entry }, "PAM", parameters));

            source.Client.CheckoutPamCredential(new Daldevel.Server.Pam.Dto.BrarovanPamCheckout { CredentialID = account.ID });
            Assert.Contains("Checked out by ann", HtmlExportManager.Export(new List<Connection> { entry }, "PAM", parameters));
        }
    }
}
