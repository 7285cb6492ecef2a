/*
 * Drives the server data source's client through PAM checkout policies, providers, folders,
 * credentials, checkouts, gateways and recordings, and checks that an automatic checkout is
 * checked in when a session closes. xUnit builds a new instance for each test, so each test gets a
 * fresh RdmsServer with two users. The field initialisers capture the data source list, the
 * selected data source and the last data source Guid, and Dispose puts them back. Each test gets
 * its clients through AddDataSource and reads each call's Result, ErrorMessage or Data.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Server.Pam.Dto;
using Daldevel.Servers;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// PAM, gateways, recordings and the automatic PAM check-in on the
    /// started program's server data source against the stand-in server.
    /// </summary>
    [Collection("Program")]
    public class ServerPamTests : IDisposable
    {
        /// <summary>
        /// One server per test instance; Dispose releases it only after the static option state has
        /// been restored.
        /// </summary>
        private readonly RdmsServer server = new RdmsServer();
        /// <summary>
        /// Field initialisers run before the constructor, so these three values are the program's
        /// state as the test found it, and Dispose writes them back.
        /// </summary>
        private readonly BaseConnectionDataSource[] sources = OptionManager.OptionSensitive.DataSources;
        private readonly BaseConnectionDataSource selected = ConnectionManager.DataSource;
        private readonly Guid last = OptionManager.Options.LastDataSourceGuid;
        private readonly Guid aliceID, bobID;

        public ServerPamTests(ProgramFixture program)
        {
            // alice is added with AddUser's default arguments and bob with administrator: false.
            // The tests rely on this split, for example bob's own approval of his checkout and his
            // recording token are refused while alice's succeed.
            aliceID = server.AddUser("alice", "s3cret");
            // bobID is later passed to PamCheckin as the user whose checkout ends.
            bobID = server.AddUser("bob", "pa55", administrator: false);
        }

        public void Dispose()
        {
            // The options are restored before the server is disposed, so no later test of the
            // collection starts with this test's data sources or selection.
            OptionManager.OptionSensitive.DataSources = sources;
            ConnectionManager.DataSource = selected;
            OptionManager.Options.LastDataSourceGuid = last;
            server.Dispose();
        }

        /// <summary>
        /// Every client in these tests comes from here. The defaults log in as alice, and passing
        /// bob's name and password gives a second, separately authenticated client on the same
        /// server.
        /// </summary>
        private RDMSConnectionDataSource AddDataSource(string userName = "alice", string password = "s3cret") => TestHost.AddServerDataSource(server.Address, userName, password, true);

        [Fact]
        public void PamPoliciesProvidersFoldersAndAccountsKeptReadAndDeleted()
        {
            var alice = AddDataSource().Client;
            // Checkout policies are created, read, renamed, listed and deleted in turn; the single
            // policy in the list must carry the new name.
            var policy = alice.CreatePamCheckoutPolicy(new PamCheckoutPolicy { Name = "two hours" }).Data;
            Assert.Equal("two hours", alice.GetPamCheckoutPolicy(policy.ID).Data.Name);
            policy.Name = "one hour";
            Assert.Equal(SaveResult.Success, alice.SavePamCheckoutPolicy(policy).Result);
            Assert.Equal("one hour", alice.GetPamCheckoutPolicies().Data.Single().Name);
            Assert.Equal(SaveResult.Success, alice.DeletePamCheckoutPolicy(policy.ID).Result);
            // Each side of the tuple calls the server again; both reads of the deleted policy must
            // give Error with the text Not Found.
            Assert.Equal((SaveResult.Error, "Not Found"), (alice.GetPamCheckoutPolicy(policy.ID).Result, alice.GetPamCheckoutPolicy(policy.ID).ErrorMessage));
            var provider = new PamProvider { ID = Guid.NewGuid(), Name = "domain" };
            // Saving a provider whose ID the server has not seen is expected to fail, so providers
            // must be created first; creating the same ID a second time gives Conflict.
            Assert.Equal(SaveResult.Error, alice.SavePamProvider(provider).Result);
            Assert.Equal("domain", alice.CreatePamProvider(provider).Data.Name);
            Assert.Equal((SaveResult.Error, "Conflict"), (alice.CreatePamProvider(provider).Result, alice.CreatePamProvider(provider).ErrorMessage));
            Assert.Equal(provider.ID, alice.GetPamProviders().Data.Single().ID);
            Assert.Equal(SaveResult.Success, alice.DeletePamProvider(provider.ID).Result);
            Assert.Equal(SaveResult.Error, alice.GetPamProvider(provider.ID).Result);

            // Servers is nested under Team through FolderID, so the root-folder call lists Team
            // alone while GetPamFolders counts both.
            var team = alice.CreatePamFolder(new PamFolder { ID = Guid.NewGuid(), Name = "Team" }).Data;
            var servers = alice.CreatePamFolder(new PamFolder { ID = Guid.NewGuid(), Name = "Servers", FolderID = team.ID }).Data;
            Assert.Equal("Team", alice.GetPamRootFolder().Data.Single().Name);
            Assert.Equal(2, alice.GetPamFolders().Data.Length);
            // With default query parameters the team-folder query counts one folder, not the two
            // created.
            Assert.Equal(1, alice.GetTeamFolders(new BrarovanPamTeamFolderQueryParameters()).Data.TotalCount);
            servers.Name = "Hosts";
            // SavePamFolder returns the saved folder, and a fresh read by ID confirms the server
            // kept the rename.
            Assert.Equal("Hosts", alice.SavePamFolder(servers).Data.Name);
            Assert.Equal("Hosts", alice.GetPamFolder(servers.ID).Data.Name);

            // The credential is created without an ID; the ID the server returns in Data is used
            // for every later call, and it reads back both as a credential and as an account in
            // the same folder.
            var root = alice.CreatePamCredential(new PamCredential { Name = "root", FolderID = servers.ID }).Data;
            Assert.Equal(("root", servers.ID), (alice.GetPamCredential(root.ID).Data.Name, alice.GetPamAccount(root.ID).Data.FolderID));
            // These calls are checked only for a Success result, not for their data.
            Assert.Equal(SaveResult.Success, alice.GetPamBrokeringTree().Result);
            Assert.Equal(SaveResult.Success, alice.GetPamCredentialsForBrokeringById(root.ID).Result);
            Assert.Equal(SaveResult.Success, alice.CheckPamCredentialSynchronizationStatus(root.ID).Result);
            Assert.Equal((SaveResult.Success, SaveResult.Success), (alice.GetPamCredentialNextAction(root.ID).Result, alice.GetPamNextAction(root.ID).Result));
            // The credential was created with only a name and a folder; GetOTPInfo is expected to
            // give Success with an empty Code for it.
            Assert.Equal((SaveResult.Success, string.Empty), (alice.GetOTPInfo(root.ID).Result, alice.GetOTPInfo(root.ID).Data.Code));
            // A credential with no certificate gives NotFound rather than Error, unlike the reads
            // of deleted items.
            Assert.Equal(SaveResult.NotFound, alice.GetPamCertificate(root.ID).Result);
            Assert.Equal(SaveResult.Success, alice.ResetPamCredentialPassword(root.ID).Result);
            // After deletion the credential read fails. The folder delete succeeds once, and a
            // second delete of the same ID gives Error.
            Assert.Equal(SaveResult.Success, alice.DeletePamCredential(root.ID).Result);
            Assert.Equal(SaveResult.Error, alice.GetPamCredential(root.ID).Result);
            Assert.Equal(SaveResult.Success, alice.DeletePamFolder(servers.ID).Result);
            Assert.Equal(SaveResult.Error, alice.DeletePamFolder(servers.ID).Result);
            // Asks the logs for three rows; only the Success result is checked.
            Assert.Equal(SaveResult.Success, alice.GetPamLogs(new PamLogQueryParams { RowCount = 3 }).Result);
        }

        [Fact]
        public void PamCheckoutsApprovedFilteredCancelledAndTheirPasswordBrokered()
        {
            // Two clients on the same server: alice, who approves, and bob, who asks for the
            // checkout.
            var alice = AddDataSource().Client;
            var bob = AddDataSource("bob", "pa55").Client;
            var folder = alice.CreatePamFolder(new PamFolder { ID = Guid.NewGuid(), Name = "Servers" }).Data;
            var root = alice.CreatePamCredential(new PamCredential { ID = Guid.NewGuid(), Name = "root", FolderID = folder.ID }).Data;
            // A second credential with no FolderID, so the folder-filtered queries below leave its
            // checkout out.
            var other = alice.CreatePamCredential(new PamCredential { ID = Guid.NewGuid(), Name = "sa" }).Data;
            // Root's password is reset before any checkout; bob later expects a non-empty password
            // for it.
            Assert.Equal(SaveResult.Success, alice.ResetPamCredentialPassword(root.ID).Result);

            // While bob's request is Pending, the server refuses him the password with
            // AccessDenied.
            var asked = bob.CheckoutPamCredential(new BrarovanPamCheckout { CredentialID = root.ID, Status = CheckoutStatus.Pending }).Data;
            Assert.Equal(SaveResult.AccessDenied, bob.GetPamPassword(root.ID).Result);
            // Exactly one reviewer is expected for a checkout of root.
            Assert.Single(alice.GetPamCheckoutReviewers(root.ID).Data);
            // Approval is a save of the same checkout with Status Active. The requester's own save
            // is refused with Error, and alice's save is accepted.
            asked.Status = CheckoutStatus.Active;
            Assert.Equal(SaveResult.Error, bob.SavePamCheckout(asked).Result);
            Assert.Equal(SaveResult.Success, alice.SavePamCheckout(asked).Result);
            Assert.Equal(CheckoutStatus.Active, alice.GetPamCheckoutById(asked.ID).Data.Status);
            // Wrapping Data in a NetworkCredential gives its Password as a plain string, whether
            // Data is a string or a SecureString, so the brokered password can be checked for
            // emptiness.
            Assert.NotEmpty(new System.Net.NetworkCredential(string.Empty, bob.GetPamPassword(root.ID).Data).Password);
            // While bob's checkout of root is active, a further checkout of root is refused even
            // for alice.
            Assert.Equal(SaveResult.Error, alice.CheckoutPamCredential(new BrarovanPamCheckout { CredentialID = root.ID }).Result);

            // A pending request on the folderless credential makes two active or pending
            // checkouts. The folder queries return only bob's, because other has no FolderID.
            var pending = alice.CheckoutPamCredential(new BrarovanPamCheckout { CredentialID = other.ID, Status = CheckoutStatus.Pending }).Data;
            Assert.Equal(2, alice.GetActivePendingPamCheckouts().Data.Length);
            Assert.Equal(asked.ID, alice.GetActivePendingPamCheckoutsByFolderId(folder.ID).Data.Single().ID);
            Assert.Equal(asked.ID, alice.GetPamCheckoutSummary(folder.ID).Data.Single().ID);
            // bob cannot cancel the request alice made; alice can, which leaves bob's active
            // checkout as the only one.
            Assert.Equal(SaveResult.Error, bob.CancelCheckoutRequest(pending.ID).Result);
            Assert.Equal(SaveResult.Success, alice.CancelCheckoutRequest(pending.ID).Result);
            Assert.Equal(asked.ID, alice.GetActivePendingPamCheckouts().Data.Single().ID);
            // PamCheckin returns a SaveResult directly rather than a result object. Once bob
            // checks root in, nothing is active or pending.
            Assert.Equal(SaveResult.Success, bob.PamCheckin(bobID, root.ID));
            Assert.Empty(alice.GetActivePendingPamCheckouts().Data);
        }

        [Fact]
        public void ConnectionGatewayTokensAndRecordingsListed()
        {
            var alice = AddDataSource().Client;
            var bob = AddDataSource("bob", "pa55").Client;
            // A fresh connection ID, never saved as an entry here, that keys the gateway tokens
            // and recordings.
            var entryID = Guid.NewGuid();
            var gateway = new Daldevel.Server.ApiWrapper.Models.Gateway.Gateway { Id = Guid.NewGuid(), Name = "edge" };
            Assert.Equal(SaveResult.Success, alice.CreateGateway(gateway).Result);
            // Before any token links the entry to a gateway, the server has no gateway for it, and
            // a token asked without a gateway ID gives NotFound.
            Assert.Equal(SaveResult.NotFound, alice.GetConnectionGateway(entryID).Result);
            Assert.Equal(SaveResult.NotFound, alice.GenerateGatewayToken(entryID, null).Result);
            // A token asked with the gateway's ID links the entry to that gateway. Its text must
            // parse as a Guid, which is then used as the session ID for recordings.
            var session = Guid.Parse(alice.GenerateGatewayToken(entryID, gateway.Id).Data.Token);
            Assert.Equal("edge", alice.GetConnectionGateway(entryID).Data.Name);
            // Once the entry is linked, a token can be asked without a gateway ID, and the two
            // tokens issued show up as two sessions of the gateway.
            Assert.NotEmpty(alice.GenerateGatewayToken(entryID, null).Data.Token);
            Assert.Equal(2, alice.GetGatewaySessions(gateway.Id).Data.Length);
            // Recording tokens for the session are granted to alice and refused to bob.
            Assert.Equal(SaveResult.Success, alice.GenerateRecordingToken(entryID, session).Result);
            Assert.Equal(SaveResult.AccessDenied, bob.GenerateRecordingToken(entryID, session).Result);
            // Net scan tokens need a known gateway ID, and a random one gives NotFound; gateway
            // logs for an unknown ID give Error instead.
            Assert.Equal(SaveResult.Success, alice.GenerateNetScanToken(gateway.Id).Result);
            Assert.Equal(SaveResult.NotFound, alice.GenerateNetScanToken(Guid.NewGuid()).Result);
            Assert.Equal(SaveResult.Error, alice.GetGatewayLogs(Guid.NewGuid()).Result);

            // One byte of content is enough for the recording to be saved. bob can then list it
            // and read it by ID, although he was refused a recording token.
            var recording = new Daldevel.Server.ApiWrapper.Models.SaveRecordingModel { ID = Guid.NewGuid(), ConnectionID = entryID, Extension = "webm", Content = new byte[] { 1 } };
            Assert.Equal(SaveResult.Success, alice.SaveRecording(recording).Result);
            Assert.Single(bob.GetRecordingEpisodes(new SessionRecordingFilter()).Data);
            Assert.Equal(SaveResult.Success, bob.GetRecordings(recording.ID).Result);
            Assert.Equal(SaveResult.NotFound, bob.GetRecordings(Guid.NewGuid()).Result);
        }

        [Fact]
        public void TheCheckoutTakenWhenASessionOpenedIsCheckedInWhenItCloses()
        {
            var dataSource = AddDataSource();
            // The data source is selected before the entries are saved, because they go through
            // ConnectionManager rather than the client.
            Assert.NotNull(DataSourceManager.SelectDataSource(dataSource.ID));
            // A PAM account entry whose ID also becomes the credential's ID on the server.
            var account = ConnectionManager.CreateConnectionInstance(ConnectionType.Pam, false);
            account.Name = "root";
            ConnectionManager.SaveConnection(null, account);
            var entry = ConnectionManager.CreateConnectionInstance(ConnectionType.RDPConfigured, false);
            entry.Name = "through root";
            entry.Host = "127.0.0.1";
            // The RDP entry points at the PAM entry through its IDString as the source of its
            // credentials.
            entry.CredentialConnectionID = account.IDString;
            ConnectionManager.SaveConnection(null, entry);
            var client = dataSource.Client;
            // A credential is saved on the server under the account entry's ID, and an automatic
            // checkout of it is taken.
            Assert.Equal(SaveResult.Success, client.SavePamCredential(new PamCredential { ID = account.ID, Name = "root" }).Result);
            var automatic = client.CheckoutPamCredential(new BrarovanPamCheckout { CredentialID = account.ID, IsAutomatic = true }).Data;

            // The entry is opened, closed and then the opened-connection list is updated, in that
            // order; after these steps the automatic checkout is expected to be CheckedIn.
            Assert.NotNull(ConnectionManager.OpenConnection(entry));
            OpenedConnectionManager.Close(entry.ID);
            OpenedConnectionManager.UpdateOpenedConnections();

            Assert.Equal(CheckoutStatus.CheckedIn, client.GetPamCheckoutById(automatic.ID).Data.Status);
        }
    }
}
