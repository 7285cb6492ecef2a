/*
 * Checks further RDMS client calls where the first user's client writes and the second user's
 * client reads, on one RdmsServer per test. The constructor signs both users in up front and
 * registers the second one without administrator rights. Several tests rely on that to show calls
 * refused with AccessDenied, or served only through a safe variant. Dispose removes every
 * RDMSConnectionDataSource from the shared option list and stops the server.
 */
using System.Text;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Server.ApiWrapper;
using Daldevel.Server.ApiWrapper.Models;
using Daldevel.Server.ApiWrapper.Paging;
using Daldevel.Servers;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// The server client's calls on sessions, entries, lookups, templates, partial entries, images,
    /// data-source settings and access requests, made through the started program's RDMS data
    /// source against the stand-in server.
    /// </summary>
    [Collection("Program")]
    public class ServerEntriesTests : IDisposable
    {
        private readonly RdmsServer server = new RdmsServer();
        private readonly Guid bobID;
        private readonly RDMSConnectionDataSource alice;
        private readonly RDMSWebClient client, bob;

        public ServerEntriesTests(ProgramFixture program)
        {
            server.AddUser("alice", "s3cret");
            // administrator: false is what makes bob's GetData and SaveDataSourcePermissions calls
            // below return AccessDenied.
            bobID = server.AddUser("bob", "pa55", administrator: false);
            alice = AddDataSource("alice", "s3cret");
            client = alice.Client;
            bob = AddDataSource("bob", "pa55").Client;
        }

        public void Dispose()
        {
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Where(d => d is not RDMSConnectionDataSource).ToArray();
            server.Dispose();
        }

        private RDMSConnectionDataSource AddDataSource(string userName, string password) => TestHost.AddServerDataSource(server.Address, userName, password, true);

        [Fact]
        public void TheSessionAndTheAccountAreReadUntilSignedOut()
        {
            // The session carries a non-empty token ID and the user name. After LogOut, the same
            // client's account read fails with AuthenticationError.
            var session = client.LoginInfoData().Data;
            Assert.Equal((true, "alice"), (session.TokenId != Guid.Empty, session.UserName));
            Assert.Equal(SaveResult.Success, client.SaveAccount(new UserProfileModel()).Result);
            Assert.Equal(SaveResult.Success, client.GetAccountInfo().Result);
            client.LogOut();
            Assert.Equal(SaveResult.AuthenticationError, client.GetAccountInfo().Result);
        }

        [Fact]
        public void SubEntriesTypesCredentialsPagesAndTheHistoryOfDeletedEntries()
        {
            var engine = EngineCurrencyManager.Engine(alice);
            var web = new Connection { Name = "web", ConnectionType = ConnectionType.RDPConfigured };
            engine.SaveConnection(web);
            // ParentID places the credential under the web entry, so it is listed as that entry's
            // sub-entry, and its details come back as XML bytes.
            var login = new Connection { Name = "login", ConnectionType = ConnectionType.Credential, ParentID = web.IDString };
            engine.SaveConnection(login);
            Assert.Equal("login", (string)bob.GetConnectionSubConnections(web.ID).Data.Single().name);
            Assert.Equal(SaveResult.NotFound, bob.GetConnectionSubConnections(Guid.NewGuid()).Result);
            Assert.Contains("<Name>login</Name>", Encoding.UTF8.GetString(bob.GetCredentialEntryDetails(login.ID).Data));

            Assert.Equal(SaveResult.Success, client.SaveConnections(new[] { new ConnectionInfoEntity { ID = Guid.NewGuid(), Name = "ftp", ConnectionType = ConnectionType.FTP } }).Result);
            Assert.Equal(new[] { ConnectionType.FTP, ConnectionType.RDP, ConnectionType.Credential }, bob.GetConnectionTypes(new[] { Guid.Empty }).Data);
            // A page filtered by connection type with PageSize 1 reports TotalCount 1 and holds
            // the web entry.
            var page = bob.GetEntriesPage("?connectionType=5", new PagingParameters { PageSize = 1 }).Data;
            Assert.Equal((1, "web"), (page.TotalCount, (string)((dynamic)page.Data.Single()).name));

            // Deleting through the engine puts the entry in the deleted history with its deleter.
            // DeleteHistory on a live entry gives NotFound, while EntriesDeleteHistory with a
            // cutoff of now clears the record.
            engine.DeleteConnection(login);
            Assert.Equal(("login", "alice"), (bob.GetHistoryDeleted(Guid.Empty).Data.Single().Name, bob.GetHistoryDeleted(Guid.Empty).Data.Single().ModifiedUsername));
            Assert.Equal(SaveResult.NotFound, client.DeleteHistory(web.ID, null, null).Result);
            Assert.Equal(SaveResult.Success, client.EntriesDeleteHistory(login.ID, null, DateTime.UtcNow).Result);
            Assert.Empty(bob.GetHistoryDeleted(Guid.Empty).Data);
        }

        [Fact]
        public void OpenSessionsListedAndMarkedClosed()
        {
            var web = new Connection { Name = "web" };
            EngineCurrencyManager.Engine(alice).SaveConnection(web);
            // Each Opened log entry counts as an open session, one for each user here.
            client.AddLogEntry(new ConnectionLogEntity { ConnectionID = web.ID, Action = "Opened" }, null, null);
            bob.AddLogEntry(new ConnectionLogEntity { ConnectionID = web.ID, Action = "Opened" }, null, null);
            Assert.Equal(2, client.GetOpenedConnections(Guid.Empty).Data.Length);

            // MarkAsClosed closes only the caller's own session, leaving bob's open. Calling it
            // again gives NotFound, and MarkAsClosedRunnings then closes what is left.
            Assert.Equal(SaveResult.Success, client.MarkAsClosed(web.ID).Result);
            Assert.Equal("bob", client.GetOpenedConnectionInfo(web.ID).Data.Single().UserName);
            Assert.Equal(SaveResult.NotFound, client.MarkAsClosed(web.ID).Result);
            Assert.Equal(SaveResult.Success, client.MarkAsClosedRunnings(web.ID).Result);
            Assert.Empty(client.GetOpenedConnections(null).Data);
        }

        [Fact]
        public void LookupsAndTheVaultVersionFollowTheEntries()
        {
            // Saving any entry changes the maximum session version, and the server versions list
            // holds exactly that new value.
            var version = bob.GetMaxSessionVersion(Guid.Empty.ToString()).Data;
            EngineCurrencyManager.Engine(alice).SaveConnection(new Connection { Name = "web", Group = "Prod", Url = "srv1:3390" });
            Assert.NotEqual(version, bob.GetMaxSessionVersion(Guid.Empty.ToString()).Data);
            Assert.Equal(bob.GetMaxSessionVersion(Guid.Empty.ToString()).Data, bob.GetServerVersions().Data.Single());
            // The group, machine and user names are joined so one comparison checks all three. The
            // machine name is the URL without its port.
            Assert.Equal(new[] { "Prod", "srv1", "alice", "bob" }, bob.GetGroupNames().Data.Concat(bob.GetMachineNames().Data).Concat(bob.GetUserNames().Data));
            // The parsed server time has to fall within the last minute.
            Assert.InRange(DateTime.Parse(bob.GetServerTime(Guid.NewGuid()).Data).ToUniversalTime(), DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow);

            Assert.Equal(SaveResult.Success, bob.InvalidateCacheElement(new ServerCacheElement()).Result);
            // A null cache element is rejected with InvalidParameter.
            Assert.Equal(SaveResult.InvalidParameter, bob.InvalidateCacheElement(null).Result);
        }

        [Fact]
        public void EntryTemplatesAddedUpdatedAndDeleted()
        {
            var template = new ConnectionInfoEntity { ID = Guid.NewGuid(), Name = "base" };
            // Templates behave like global entries: a duplicate add is an error, the template is
            // readable through GetConnection, and update after delete gives NotFound.
            Assert.Equal(SaveResult.Success, client.AddEntryTemplate(template).Result);
            Assert.Equal(SaveResult.Error, client.AddEntryTemplate(template).Result);
            template.Name = "base2";
            Assert.Equal(SaveResult.Success, client.UpdateEntryTemplate(template).Result);
            Assert.Equal("base2", (string)bob.GetConnection(template.ID).Data.name);
            Assert.Equal(SaveResult.Success, client.DeleteEntryTemplate(template).Result);
            Assert.Equal(SaveResult.NotFound, client.UpdateEntryTemplate(template).Result);
        }

        [Fact]
        public void PartialEntriesKeepTheirSensitiveDataApartWithItsHistory()
        {
            Guid id = Guid.NewGuid(), vault = Guid.NewGuid();
            client.SavePartialConnection(new { id, name = "db", repositoryID = vault, sensitiveData = new { password = "one" } });
            // Saving the same ID again replaces the sensitive data, and the replaced value moves
            // into the history. The third save makes a child of the first through parentID.
            client.SavePartialConnection(new { id, name = "db", repositoryID = vault, sensitiveData = new { password = "two" } });
            client.SavePartialConnection(new { id = Guid.NewGuid(), name = "sub", parentID = id });

            // The plain read leaves sensitive data out; it is read separately, as a JSON string.
            Assert.Null(((dynamic)bob.GetPartialConnection(id).Data).sensitiveData);
            Assert.Equal("{\"password\":\"two\"}", bob.GetPartialConnectionSensitiveData(id).Data);
            Assert.Equal("[{\"password\":\"one\"}]", bob.GetPartialConnectionHistory(id).Data);
            var sub = (dynamic)bob.GetPartialConnectionSubConnections(id).Data.Single();
            Assert.Equal("sub", (string)sub.name);
            Assert.Equal("db", (string)((dynamic)bob.GetPartialConnectionTree(vault).Data).Children[0].Name);
            // A partial entry saved without sensitive data reports NoSensitiveDataAvailable.
            Assert.Equal(SaveResult.NoSensitiveDataAvailable, bob.GetPartialConnectionSensitiveData((Guid)sub.id).Result);
        }

        [Fact]
        public void ACustomImageReadById()
        {
            var image = new CustomImage { ID = Guid.NewGuid(), Data = "<svg/>" };
            Assert.Equal(SaveResult.Success, client.AddCustomImage(image).Result);
            Assert.Equal("<svg/>", bob.GetCustomImage(image.ID).Data.Data);
            Assert.Equal(SaveResult.NotFound, bob.GetCustomImage(Guid.NewGuid()).Result);
        }

        [Fact]
        public void DataSourceSettingsTheirHistoryPermissionsAndASensitiveEntry()
        {
            var settings = DataSourceManager.CreateNewDataSourceSettings();
            settings.SystemMessage = "one";
            // Two saves leave one history record, holding the earlier message.
            DataSourceManager.SaveDataSourceSettings(alice, settings);
            settings.SystemMessage = "two";
            DataSourceManager.SaveDataSourceSettings(alice, settings);
            Assert.Equal("two", client.GetData(new DataOptionsEntity()).Data.Settings.SystemMessage);
            Assert.Equal("two", bob.GetDataSafe(new DataOptionsEntity()).Data.Settings.SystemMessage);
            // As a non-administrator, bob is denied GetData but gets the same settings through
            // GetDataSafe.
            Assert.Equal(SaveResult.AccessDenied, bob.GetData(new DataOptionsEntity()).Result);
            Assert.Single(bob.GetDataSourceSettingHistories().Data);
            Assert.Contains("\"one\"", bob.GetDataSourceSettingHistoryData(1).Data);

            Assert.Equal(SaveResult.Success, client.SaveDataSourcePermissions(new DataSourcePermissionModel()).Result);
            Assert.NotNull(bob.GetDataSourcePermissions().Data);
            // Reading permissions works for the non-administrator, but saving them is denied.
            Assert.Equal(SaveResult.AccessDenied, bob.SaveDataSourcePermissions(new DataSourcePermissionModel()).Result);

            var web = new Connection { Name = "web" };
            EngineCurrencyManager.Engine(alice).SaveConnection(web);
            Assert.Equal("web", bob.GetEntrySensitive(web.ID).Data.Name);
        }

        [Fact]
        public void ALockedAccessRequestIsDecidedOnlyByWhoLockedIt()
        {
            var asked = new AccessRequestEntity { ID = Guid.NewGuid(), ConnectionID = Guid.NewGuid() };
            client.SaveAccessRequest(asked);
            // Once bob locks a request, the other user can neither decide it nor unlock it. Only
            // the locker sets the status and releases the lock.
            Assert.Equal(SaveResult.Success, bob.LockAccessRequest(asked.ID).Result);
            Assert.Equal(SaveResult.Error, client.ApproveAccessRequest(asked.ID, asked).Result);
            Assert.Equal(SaveResult.Error, client.UnlockAccessRequest(asked.ID).Result);
            Assert.Equal(SaveResult.Success, bob.UpdateAccessRequestStatus(asked.ID, AccessRequestStatus.Denied).Result);
            Assert.Equal(SaveResult.Success, bob.UnlockAccessRequest(asked.ID).Result);
            Assert.Equal(AccessRequestStatus.Denied, client.GetAccessRequest(asked.ID.ToString()).Data.Status);

            var vault = new RepositoryAccessRequestEntity { ID = Guid.NewGuid(), RepositoryID = Guid.NewGuid() };
            client.SaveRepositoryAccessRequest(vault);
            // A vault request lock takes the locking user's ID. After bob unlocks it, the other
            // user's approval succeeds.
            Assert.Equal(SaveResult.Success, bob.LockRepositoryAccessRequest(vault.ID, bobID).Result);
            Assert.Equal(SaveResult.Error, client.ApproveRepositoryAccessRequest(vault.ID, "alice").Result);
            Assert.Equal(SaveResult.Error, client.UnlockRepositoryAccessRequest(vault.ID).Result);
            Assert.Equal(SaveResult.Success, bob.UnlockRepositoryAccessRequest(vault.ID).Result);
            Assert.Equal(SaveResult.Success, client.ApproveRepositoryAccessRequest(vault.ID, "alice").Result);
        }
    }
}
