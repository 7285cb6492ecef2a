/*
 * Exercises the wider RDMS client API with two signed-in users on one RdmsServer. A write made by
 * one user is read back or contested by the other, so the server's rules on ownership and
 * conflicts show from both sides. The tests cover entry history, check-out and edit locks, partial
 * and global entries, access requests, assignments, settings, handbook pages, attachments, secure
 * messages, gateways, recordings, PAM accounts and the OAuth device flow. Each test builds its own
 * sources through AddDataSource. Dispose strips every RDMSConnectionDataSource from the shared
 * option list and stops the server.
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
    /// What the started program does on its RDMS data source against the stand-in server.
    /// </summary>
    [Collection("Program")]
    public class ServerDataSourceTests : IDisposable
    {
        private readonly RdmsServer server = new RdmsServer();
        /// <summary>
        /// User IDs returned by the server, needed where the API takes an ID rather than a name:
        /// secure message recipients, the check-out owner, and PAM check-in.
        /// </summary>
        private readonly Guid aliceID, bobID;
        private readonly ProgramFixture program;

        public ServerDataSourceTests(ProgramFixture program)
        {
            this.program = program;
            aliceID = server.AddUser("alice", "s3cret");
            bobID = server.AddUser("bob", "pa55");
        }

        public void Dispose()
        {
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Where(d => d is not RDMSConnectionDataSource).ToArray();
            server.Dispose();
        }

        /// <summary>
        /// The defaults sign in the first user. Passing the second user's name and password gives
        /// an independent client for cross-user checks.
        /// </summary>
        private RDMSConnectionDataSource AddDataSource(string userName = "alice", string password = "s3cret") => TestHost.AddServerDataSource(server.Address, userName, password, true);

        [Fact]
        public void HistoryCheckOutLockStatesPartialAndGlobalEntries()
        {
            var alice = AddDataSource();
            var bob = AddDataSource("bob", "pa55").Client;
            var engine = EngineCurrencyManager.Engine(alice);
            var entry = new Connection { Name = "web", ConnectionType = ConnectionType.RDPConfigured };
            engine.SaveConnection(entry);
            // Saving again under a new name should leave exactly one history version, holding the
            // state from before this second save.
            entry.Name = "web2";
            engine.SaveConnection(entry);
            var client = alice.Client;
            // Single asserts there is exactly one version, so the current state is not itself kept
            // in the history.
            var version = client.GetHistory(entry.ID).Data.Single();
            Assert.Equal(("web", "alice"), (version.Name, version.ModifiedUsername));
            Assert.Equal("web", client.GetConnectionFromHistory(entry.ID, version.ID).Data.Name);

            // A check-out shows to the other user with its comment and blocks that user's own
            // check-out. The edit lock is a separate claim, which the other user can still take
            // and which then blocks the first user.
            Assert.Equal(SaveResult.Success, client.CheckOut(entry.ID, "why", null).Result);
            Assert.Equal(("alice", "why"), (bob.GetCheckOut(entry.ID).Data.UserName, bob.GetCheckOut(entry.ID).Data.Comment));
            Assert.Equal(SaveResult.Error, bob.CheckOut(entry.ID, "me too", null).Result);
            Assert.Equal(SaveResult.Success, bob.LockEdit(entry.ID).Result);
            Assert.Equal(SaveResult.Error, client.LockEdit(entry.ID).Result);
            // The single state row combines both claims on the entry: who has it checked out and
            // who holds the edit lock.
            var state = client.GetAllConnectionStates(Guid.Empty).Data.Single();
            Assert.Equal((entry.ID, "alice", "bob"), (state.ConnectionID, state.CheckOutUserName, state.LockUserName));
            // Only the holder can release each claim. Once both are released, the lock read
            // reports NotFound and no state row remains.
            Assert.Equal(SaveResult.Error, bob.CheckIn(entry.ID).Result);
            Assert.Equal(SaveResult.Success, client.CheckIn(entry.ID).Result);
            Assert.Equal(SaveResult.Success, bob.ReleaseLockEdit(entry.ID).Result);
            Assert.Equal(SaveResult.NotFound, client.GetLockEdit(entry.ID).Result);
            Assert.Empty(client.GetAllConnectionStates(Guid.Empty).Data);

            var partialID = Guid.NewGuid();
            // Partial entries are sent as anonymous objects and read back as dynamic JSON, so the
            // name is reached by its JSON key.
            Assert.Equal(SaveResult.Success, client.SavePartialConnection(new { id = partialID, name = "part" }).Result);
            Assert.Equal("part", (string)((dynamic)bob.GetPartialConnection(partialID).Data).name);
            Assert.Equal(SaveResult.Success, client.DeletePartialConnection(partialID).Result);
            Assert.Equal(SaveResult.NotFound, client.GetPartialConnection(partialID).Result);

            var global = new ConnectionInfoEntity { ID = Guid.NewGuid(), Name = "shared" };
            // Adding the same global ID twice is refused, and updating after a delete reports
            // NotFound, so add and update never stand in for each other.
            Assert.Equal(SaveResult.Success, client.AddGlobalEntry(global).Result);
            Assert.Equal(SaveResult.Error, client.AddGlobalEntry(global).Result);
            global.Name = "shared2";
            Assert.Equal(SaveResult.Success, client.UpdateGlobalEntry(global).Result);
            // A global entry is also readable by ID through the ordinary GetConnection call.
            Assert.Equal("shared2", (string)bob.GetConnection(global.ID).Data.name);
            Assert.Equal(SaveResult.Success, client.DeleteGlobalEntry(global).Result);
            Assert.Equal(SaveResult.NotFound, client.UpdateGlobalEntry(global).Result);
        }

        [Fact]
        public void AccessRequestsForAnEntryAndAVaultMadeApprovedDeniedAndListed()
        {
            var alice = AddDataSource();
            var bob = AddDataSource("bob", "pa55").Client;
            var engine = EngineCurrencyManager.Engine(alice);
            Guid entryID = Guid.NewGuid(), userID = Guid.NewGuid(), vaultID = Guid.NewGuid();
            var asked = new AccessRequestEntity { ID = Guid.NewGuid(), ConnectionID = entryID, RequestedUserID = userID.ToString(), RequestMessage = "please" };
            var other = new AccessRequestEntity { ID = Guid.NewGuid(), ConnectionID = entryID, RequestedUserID = userID.ToString() };
            Assert.Equal(SaveResult.Success, alice.Client.SaveAccessRequest(asked).Result);
            Assert.Equal(SaveResult.Success, alice.Client.SaveAccessRequest(other).Result);
            // Both requests are only saved, not decided, so none counts as active yet for that
            // entry and user.
            Assert.Empty(TemporaryAccessManager.GetActiveAccessRequests(entryID, userID, true, false, engine));

            // Approval is given with a separate entity carrying the message. Once approved, a
            // request can no longer be denied.
            Assert.Equal(SaveResult.Success, bob.ApproveAccessRequest(asked.ID, new AccessRequestEntity { ID = asked.ID, AuthorizationMessage = "ok" }).Result);
            Assert.Equal(SaveResult.Success, bob.DenyAccessRequest(other.ID, other).Result);
            Assert.Equal(SaveResult.Error, bob.DenyAccessRequest(asked.ID, asked).Result);
            // Only the approved request is active. The tuple checks that it carries the requester,
            // the approver, and the messages from both steps.
            var active = TemporaryAccessManager.GetActiveAccessRequests(entryID, userID, true, false, engine).Single();
            Assert.Equal((asked.ID, "please", "bob", "ok", "alice"), (active.ID, active.RequestMessage, active.AuthorizedLoggedUserName, active.AuthorizationMessage, active.RequestedLoggedUserName));
            Assert.Equal(AccessRequestStatus.Denied, alice.Client.GetAccessRequest(other.ID.ToString()).Data.Status);

            // Vault requests follow the same pattern, but the approver or denier is passed as a
            // name string instead of an entity.
            var vault = new RepositoryAccessRequestEntity { ID = Guid.NewGuid(), RepositoryID = vaultID, RequestMessage = "vault" };
            var vault2 = new RepositoryAccessRequestEntity { ID = Guid.NewGuid(), RepositoryID = vaultID };
            Assert.Equal(SaveResult.Success, alice.Client.SaveRepositoryAccessRequest(vault).Result);
            Assert.Equal(SaveResult.Success, alice.Client.SaveRepositoryAccessRequest(vault2).Result);
            Assert.Equal(SaveResult.Success, bob.ApproveRepositoryAccessRequest(vault.ID, "bob").Result);
            Assert.Equal(SaveResult.Success, bob.DenyRepositoryAccessRequest(vault2.ID, "bob").Result);
            // A denied vault request cannot then be approved, so a decision is final either way.
            Assert.Equal(SaveResult.Error, bob.ApproveRepositoryAccessRequest(vault2.ID, "bob").Result);
            var read = bob.GetRepositoryAccessRequestByID(vault.ID).Data;
            Assert.Equal((vaultID, "vault", "alice", AccessRequestStatus.Approved, "bob"), (read.RepositoryID, read.RequestMessage, read.RequestedUserName, read.Status, read.AuthorizedUserName));
            // The statuses are sorted before comparing, so the server's listing order does not
            // matter.
            Assert.Equal(new[] { AccessRequestStatus.Approved, AccessRequestStatus.Denied }, bob.GetRepositoryAccessRequests().Data.Select(r => r.Status).OrderBy(s => s));
            vault.RequestMessage = "again";
            // A new ID makes this a fresh pending request. The user's pending list must hold only
            // this one, because the other two were already decided.
            vault.ID = Guid.NewGuid();
            Assert.Equal(SaveResult.Success, alice.Client.SaveRepositoryAccessRequest(vault).Result);
            Assert.Equal("again", alice.Client.GetUserPendingRepositoryAccessRequests().Data.Single().RequestMessage);
        }

        [Fact]
        public void AssignmentsUsersRolesPasswordConfigurationSettingsDashboardAndToDosSavedAndRead()
        {
            var alice = AddDataSource();
            var client = alice.Client;
            var bob = AddDataSource("bob", "pa55").Client;
            Guid vaultID = Guid.NewGuid(), userID = Guid.NewGuid(), roleID = Guid.NewGuid(), entryID = Guid.NewGuid();

            // Vault user assignments written by one user are read by the other. No role
            // assignments were saved, so that list is empty.
            Assert.Equal(SaveResult.Success, client.SaveRepositoryUsers(vaultID, new[] { new RepositoryAssignmentEntity { ID = userID, Name = "carol" } }).Result);
            Assert.Equal("carol", bob.GetRepositoryUsers(vaultID).Data.Single().Name);
            Assert.Empty(bob.GetRepositoryRoles(vaultID).Data);

            Assert.Equal(SaveResult.Success, client.SaveUser(new UserEntity { ID = userID, Name = "carol", Roles = new[] { "ops" } }, SaveUserElement.All).Result);
            Assert.Equal(new[] { "ops" }, bob.GetUser(userID).Data.Roles);
            Assert.Equal(SaveResult.Success, client.SaveRole(new RoleEntity { ID = roleID, Name = "ops" }).Result);
            // Saving the same role ID again with SaveRoleElement.All renames it instead of adding
            // a second role, so the role list holds one entry.
            Assert.Equal(SaveResult.Success, client.SaveRole(new RoleEntity { ID = roleID, Name = "ops2" }, SaveRoleElement.All).Result);
            Assert.Equal("ops2", bob.GetRoles().Data.Single().Name);
            // An unknown role ID gives NotFound.
            Assert.Equal(SaveResult.NotFound, bob.GetRole(Guid.NewGuid()).Result);

            var rules = new PasswordConfiguration { Name = "long", PasswordLength = 30 };
            // Creation returns the configuration's ID as a string, equal to the ID already on the
            // object. A second create with the same ID is an error, while update and delete act on
            // that ID until it is gone.
            Assert.Equal(rules.ID.ToString(), client.CreatePasswordConfiguration(rules).Data);
            Assert.Equal(SaveResult.Error, client.CreatePasswordConfiguration(rules).Result);
            Assert.Equal(SaveResult.Success, client.UpdatePasswordConfiguration(rules).Result);
            Assert.Equal(SaveResult.Success, client.DeletePasswordConfiguration(rules).Result);
            Assert.Equal(SaveResult.NotFound, client.UpdatePasswordConfiguration(rules).Result);

            // Settings saved through DataSourceManager reach the server, where the other user
            // reads the system message back.
            var settings = DataSourceManager.CreateNewDataSourceSettings();
            settings.SystemMessage = "maintenance at noon";
            DataSourceManager.SaveDataSourceSettings(alice, settings);
            Assert.Equal("maintenance at noon", bob.GetDataSourceSettings(true).Data.SystemMessage);
            // The vault reads the settings it was saved with, and shows their system message once.
            var vault = EngineCurrencyManager.Engine(alice);
            Assert.Equal("maintenance at noon", vault.DataSourceSettings.SystemMessage);
            // AlertDialog.Shown collects the dialogs shown. Counting it first lets the check look
            // only at dialogs opened by the two calls below, and Single proves the second call
            // added none.
            int shown = global::Android.App.AlertDialog.Shown.Count;
            DataSourceManager.ProcessDataSourceSystemMessage(vault);
            DataSourceManager.ProcessDataSourceSystemMessage(vault);
            Assert.Equal("maintenance at noon", global::Android.App.AlertDialog.Shown.Skip(shown).Single().Message);

            // Layouts are stored per user and vault, so a read with another vault ID finds
            // nothing.
            var layout = new global::RemoteDesktopManager.Business.Shared.Dashboard.DashboardWidgetVaultLayout { VaultId = vaultID, Layout = "grid" };
            Assert.Equal(SaveResult.Success, client.SaveCustomDashboardLayout(layout, userID).Result);
            Assert.Equal("grid", bob.GetCustomDashboardLayout(Guid.Empty, userID, vaultID).Data.Layout);
            Assert.Equal(SaveResult.NotFound, bob.GetCustomDashboardLayout(Guid.Empty, userID, Guid.NewGuid()).Result);

            // The two to-dos belong to different entries: a filter on one entry returns one, and
            // an empty filter returns both.
            Assert.Equal(SaveResult.Success, client.SaveTodo(new TodoEntity { ID = Guid.NewGuid(), ConnectionID = entryID, Description = "patch" }).Result);
            Assert.Equal(SaveResult.Success, client.SaveTodo(new TodoEntity { ID = Guid.NewGuid(), ConnectionID = Guid.NewGuid(), Description = "other" }).Result);
            Assert.Equal("patch", bob.GetTodoData(new RDMSTodoFilter { ConnectionID = entryID }).Data.Single().Description);
            Assert.Equal(2, bob.GetTodoData(new RDMSTodoFilter()).Data.Length);
        }

        [Fact]
        public void HandbookPageAttachmentAndSecureMessage()
        {
            var client = AddDataSource().Client;
            var bob = AddDataSource("bob", "pa55").Client;
            var entryID = Guid.NewGuid();

            // Creation echoes the page back. A second create of the same page ID is refused, so
            // later changes go through update.
            var page = new ConnectionHandbookPage { ConnectionID = entryID.ToString(), Title = "How to", Content = "# Steps" };
            Assert.Equal("How to", client.CreateConnectionHandbookPage(page).Data.Title);
            Assert.Equal(SaveResult.Error, client.CreateConnectionHandbookPage(page).Result);
            page.Content = "# Steps 2";
            Assert.Equal(SaveResult.Success, client.UpdateConnectionHandbookPage(page).Result);
            Assert.Equal("# Steps 2", bob.GetConnectionHandbookPage(entryID, page.ID).Data.Content);
            Assert.Equal(page.ID, bob.GetConnectionHandbookPages(entryID).Data.Single().ID);
            // Pages are looked up under their entry, so the right page ID with another entry ID
            // gives NotFound.
            Assert.Equal(SaveResult.NotFound, bob.GetConnectionHandbookPage(Guid.NewGuid(), page.ID).Result);

            var attachment = new AttachmentItem { ConnectionID = entryID, Title = "notes.bin" };
            // Values above 127 are not valid single-byte UTF-8, so the exact round trip shows the
            // content travelled as binary rather than as text.
            var content = new byte[] { 0, 1, 2, 250, 255 };
            // Uploading content before the attachment record exists gives NotFound, so
            // SaveAttachment has to come first.
            Assert.Equal(SaveResult.NotFound, client.UploadAttachmentDocument(attachment.ID, content).Result);
            Assert.Equal(SaveResult.Success, client.SaveAttachment(attachment).Result);
            Assert.Equal(SaveResult.Success, client.UploadAttachmentDocument(attachment.ID, content).Result);
            Assert.Equal("notes.bin", bob.GetAttachments(entryID.ToString()).Data.Single().Title);
            Assert.Equal(content, bob.DownloadAttachmentDocument(attachment.ID).Data);

            // A secure message is addressed by user ID. The sender's own list stays empty, and
            // only the recipient can mark it read; the sender gets NotFound.
            Assert.Equal(SaveResult.Success, client.SendSecureMessage(new Daldevel.Server.Models.Shared.Models.SecureMessage.SecureMessageSaveModel { Subject = "key", Message = "1234", Recipients = new[] { bobID } }).Result);
            Assert.Empty(client.GetSecureMessages().Data);
            var message = bob.GetSecureMessages().Data.Single();
            Assert.Equal(("key", "1234", false), (message.Subject, message.Message, message.IsRead));
            Assert.Equal(SaveResult.NotFound, client.SetSecureMessageRead(message.ID.ToString()).Result);
            Assert.Equal(SaveResult.Success, bob.SetSecureMessageRead(message.ID.ToString()).Result);
            Assert.True(bob.GetSecureMessages().Data.Single().IsRead);
        }

        [Fact]
        public void GatewayTokenRecordingAndLogs()
        {
            var client = AddDataSource().Client;
            var bob = AddDataSource("bob", "pa55").Client;
            var entryID = Guid.NewGuid();
            var gateway = new Daldevel.Server.ApiWrapper.Models.Gateway.Gateway { Id = Guid.NewGuid(), Name = "edge" };
            // Creating the same gateway ID twice is refused. Health is reported for a known ID and
            // NotFound for any other.
            Assert.Equal(SaveResult.Success, client.CreateGateway(gateway).Result);
            Assert.Equal(SaveResult.Error, client.CreateGateway(gateway).Result);
            Assert.Equal("edge", bob.GetDaldevelGateways().Data.Single().Name);
            Assert.Equal((true, "edge"), (bob.CheckGatewayHealth(gateway.Id).Data.IsHealthy, bob.CheckGatewayHealth(gateway.Id).Data.Name));
            Assert.Equal(SaveResult.NotFound, bob.CheckGatewayHealth(Guid.NewGuid()).Result);

            // A token needs an existing gateway. Issuing one also opens a session for the
            // requesting user on that gateway and writes a log line naming the user and the entry.
            Assert.NotEmpty(bob.GenerateGatewayToken(entryID, gateway.Id).Data.Token);
            Assert.Equal(SaveResult.NotFound, bob.GenerateGatewayToken(entryID, Guid.NewGuid()).Result);
            var session = client.GetGatewaySessions(gateway.Id).Data.Single();
            Assert.Equal((entryID, "bob"), (session.ConnectionID, session.UserName));
            Assert.Contains($"token issued to bob for {entryID}", client.GetGatewayLogs(gateway.Id).Data);

            // The recording is returned as a stream, and its file name ends in the saved extension
            // with a leading dot.
            var recording = new Daldevel.Server.ApiWrapper.Models.SaveRecordingModel { ID = Guid.NewGuid(), ConnectionID = entryID, Extension = "trp", Content = new byte[] { 7, 8, 9 } };
            Assert.Equal(SaveResult.Success, client.SaveRecording(recording).Result);
            var file = bob.DownloadRecording(recording.ID).Data;
            using var read = new MemoryStream();
            file.Content.CopyTo(read);
            Assert.Equal(".trp", Path.GetExtension(file.FileName));
            Assert.Equal(recording.Content, read.ToArray());
            // An unknown recording ID gives Error here, not NotFound.
            Assert.Equal(SaveResult.Error, bob.DownloadRecording(Guid.NewGuid()).Result);

            // The log entry is stored under the calling user. The other user reads it back by
            // entry, and a filter on another entry returns nothing.
            Assert.Equal(SaveResult.Success, client.AddLogEntry(new ConnectionLogEntity { ConnectionID = entryID, Message = "opened" }, gateway.Id, null).Result);
            var line = bob.GetLogEntries(new LogFilterEntity { ConnectionID = entryID }).Data.Single();
            Assert.Equal(("opened", "alice"), (line.Message, line.UserName));
            Assert.Empty(bob.GetLogEntries(new LogFilterEntity { ConnectionID = Guid.NewGuid() }).Data);

            // With a 401 forced, the call reports AuthenticationError and still returns an empty
            // array rather than null.
            server.Failure = (HttpStatusCode.Unauthorized, "text/plain", string.Empty);
            var refused = bob.GetDaldevelGateways();
            Assert.Equal((SaveResult.AuthenticationError, 0), (refused.Result, refused.Data.Length));
        }

        [Fact]
        public void PamAccountsAndFoldersListedAndAnAccountCheckedOut()
        {
            var client = AddDataSource().Client;
            var bob = AddDataSource("bob", "pa55").Client;
            // Creating a folder echoes it back. The account saved into it is then listed by the
            // other user, both by folder and through the privileged-account query, whose VaultId
            // is set to the folder ID.
            var folder = new Daldevel.Server.Pam.Dto.PamFolder { ID = Guid.NewGuid(), Name = "Servers" };
            Assert.Equal("Servers", client.CreatePamFolder(folder).Data.Name);
            var account = new Daldevel.Server.Pam.Dto.PamCredential { ID = Guid.NewGuid(), Name = "root", FolderID = folder.ID };
            Assert.Equal(SaveResult.Success, client.SavePamCredential(account).Result);
            Assert.Equal("Servers", bob.GetPamFolders().Data.Single().Name);
            Assert.Equal("root", bob.GetPamCredentialsByFolder(folder.ID).Data.Single().Name);
            Assert.Equal(account.ID, bob.GetAllPrivilegedAccounts(new Daldevel.Server.Pam.Dto.BrarovanPamAccountQueryParameters { VaultId = folder.ID }).Data.Single().ID);

            // The check-out is recorded against the caller's user ID with status Active. While it
            // stands, the other user's check-out is refused with Conflict as the message.
            var checkout = client.CheckoutPamCredential(new Daldevel.Server.Pam.Dto.BrarovanPamCheckout { CredentialID = account.ID }).Data;
            Assert.Equal((aliceID, Daldevel.Server.Pam.Dto.CheckoutStatus.Active), (checkout.UserID, checkout.Status));
            var refused = bob.CheckoutPamCredential(new Daldevel.Server.Pam.Dto.BrarovanPamCheckout { CredentialID = account.ID });
            Assert.Equal((SaveResult.Error, "Conflict"), (refused.Result, refused.ErrorMessage));
            // PamCheckin returns a SaveResult directly. A check-in by a user who does not hold the
            // check-out gives EntryDoesntExist.
            Assert.Equal(SaveResult.EntryDoesntExist, bob.PamCheckin(bobID, account.ID));
            Assert.Equal(SaveResult.Success, client.PamCheckin(aliceID, account.ID));
            // After check-in, the check-out stays listed with status CheckedIn, and the account is
            // free to be checked out again.
            Assert.Equal(Daldevel.Server.Pam.Dto.CheckoutStatus.CheckedIn, bob.GetPamCheckoutForCredential(account.ID).Data.Single().Status);
            Assert.Equal(SaveResult.Success, bob.CheckoutPamCredential(new Daldevel.Server.Pam.Dto.BrarovanPamCheckout { CredentialID = account.ID }).Result);

            // A forced 403 maps to Error, not to AuthenticationError as a 401 does.
            server.Failure = (HttpStatusCode.Forbidden, "text/plain", string.Empty);
            Assert.Equal(SaveResult.Error, bob.GetAllPrivilegedAccounts(new Daldevel.Server.Pam.Dto.BrarovanPamAccountQueryParameters { VaultId = folder.ID }).Result);
        }

        [Fact]
        public void OAuthDeviceFlowSilentRefreshAndTheLoginPageRedirect()
        {
            var client = AddDataSource().Client;
            // Context.StartedIntents collects launched intents. The login runs on a background
            // task, and this thread polls for the new intent it opens.
            int opened = global::Android.Content.Context.StartedIntents.Count;
            var login = Task.Run(() => client.LoginOAuth(CancellationToken.None, 1, null, null, false));
            var deadline = DateTime.UtcNow.AddSeconds(20);
            // Polling stops at the new intent, at a 20-second deadline, or when the login task
            // finishes first, so the test cannot wait forever here.
            while (global::Android.Content.Context.StartedIntents.Count == opened && DateTime.UtcNow < deadline && !login.IsCompleted)
            {
                Thread.Sleep(50);
            }

            // The intent's data is the login page address. Posting the form there as a browser
            // would: a wrong password is refused, and the right one completes the pending login.
            var page = global::Android.Content.Context.StartedIntents.Skip(opened).Single().Data.ToString();
            using var browser = new HttpClient();
            Assert.False(browser.PostAsync(page, new FormUrlEncodedContent(new Dictionary<string, string> { ["userName"] = "alice", ["password"] = "wrong" })).Result.IsSuccessStatusCode);
            Assert.True(browser.PostAsync(page, new FormUrlEncodedContent(new Dictionary<string, string> { ["userName"] = "alice", ["password"] = "s3cret" })).Result.IsSuccessStatusCode);
            Assert.NotNull(login.Result.RefreshToken);
            Assert.True(client.HasOAuthTokens);

            var todo = new TodoEntity { ID = Guid.NewGuid(), Description = "after refresh" };
            // Access tokens are expired before each call, so both calls succeed only if the client
            // refreshes its tokens on its own.
            server.ExpireAccessTokens();
            Assert.Equal(SaveResult.Success, client.SaveTodo(todo).Result);
            server.ExpireAccessTokens();
            Assert.Equal("after refresh", client.GetTodoData(new RDMSTodoFilter()).Data.Single().Description);

            // Two signed-in entries are expected, one from the password sign-in and one from the
            // OAuth login. Logging out the client leaves one and clears its OAuth tokens.
            Assert.Equal(2, server.SignedIn.Count);
            client.LogOut();
            Assert.False(client.HasOAuthTokens);
            Assert.Equal(new[] { "alice" }, server.SignedIn);

            // A redirect to the login page given as an absolute address is also an authentication
            // error.
            server.Failure = (HttpStatusCode.Found, "text/html", server.Address + "login?ReturnUrl=%2Fapi%2Ftodo");
            Assert.Equal(SaveResult.AuthenticationError, client.SaveTodo(todo).Result);
        }
    }
}
