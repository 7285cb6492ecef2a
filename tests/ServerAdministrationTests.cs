/*
 * Runs the server client's administration calls against an in-process RdmsServer that starts with
 * two users, the second added with administrator set to false. AddDataSource registers an RDMS
 * data source for a user through TestHost, and the tests call its Client. Most checks make a
 * change with one user's client and read it back with the other's, so each call has to reach the
 * server. SaveEntry stores entries through the data source's engine, as the program does. Each
 * call result carries a SaveResult (Success, NotFound or Error) and Data. Dispose removes every
 * RDMS data source from the options and disposes the server, so the next test starts without them.
 */
using System.Text;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Server.ApiWrapper;
using Daldevel.Servers;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// The administration calls of the server client (handbook, attachments, messages, logs, users, roles, vaults,
    /// directory, two-factor, sealing, Send) against the stand-in server, through the started program's RDMS data source.
    /// </summary>
    [Collection("Program")]
    public class ServerAdministrationTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server and users.
        /// </summary>
        private readonly RdmsServer server = new RdmsServer();
        /// <summary>
        /// The IDs returned by AddUser, used later as message recipients and for the user,
        /// two-factor and user-info calls.
        /// </summary>
        private readonly Guid aliceID, bobID;

        public ServerAdministrationTests(ProgramFixture program)
        {
            aliceID = server.AddUser("alice", "s3cret");
            // This is the account with administrator false, used for what a non-administrator can
            // and cannot do.
            bobID = server.AddUser("bob", "pa55", administrator: false);
        }

        public void Dispose()
        {
            // Keeps every other data source in the options and drops all the RDMS ones this test
            // added.
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Where(d => d is not RDMSConnectionDataSource).ToArray();
            server.Dispose();
        }

        /// <summary>
        /// The tests pass ready false where the sign-in cannot succeed: a wrong password, or a user
        /// who has been deleted.
        /// </summary>
        private RDMSConnectionDataSource AddDataSource(string userName = "alice", string password = "s3cret", bool ready = true) => TestHost.AddServerDataSource(server.Address, userName, password, ready);

        /// <summary>Saves an entry in a vault through the data source, as the program does.</summary>
        private static Connection SaveEntry(RDMSConnectionDataSource dataSource, Guid vaultID, SealState seal = SealState.None)
        {
            // RepositoryID holds the vault ID as a string; Guid.Empty is used for an entry outside
            // any named vault.
            var entry = new Connection { Name = "web", ConnectionType = ConnectionType.RDPConfigured, RepositoryID = vaultID.ToString(), SealState = seal };
            EngineCurrencyManager.Engine(dataSource).SaveConnection(entry);
            return entry;
        }

        [Fact]
        public void HandbookHistoriesSummariesAndSearchAttachmentsOfAVaultAndPrivateOnesAndMessagesDeleted()
        {
            var alice = AddDataSource();
            var client = alice.Client;
            // A second client for the other user, so that reads by that user see what the first
            // client wrote.
            var bob = AddDataSource("bob", "pa55").Client;
            Guid vaultID = Guid.NewGuid();
            var entry = SaveEntry(alice, vaultID);

            var page = new ConnectionHandbookPage { ConnectionID = entry.IDString, Title = "How to", Content = "# Steps" };
            client.CreateConnectionHandbookPage(page);
            page.Content = "# Steps 2+1";
            client.UpdateConnectionHandbookPage(page);
            // One create and one update leave a single history record and a single summary.
            Assert.Single(bob.GetConnectionHandbookPagesHistory(entry.ID).Data);
            Assert.Single(bob.GetConnectionHandbookPagesSummary(entry.ID).Data);
            // The filter "steps 2" matches "# Steps 2+1", so case does not matter; "2+1" matches
            // too, so the plus sign is taken as plain text.
            Assert.Equal(page.ID, bob.GetHandbookPagesWithFilter("steps 2", null, null).Data.Single().ID);
            Assert.Single(bob.GetHandbookPagesWithFilter("2+1", null, null).Data);
            Assert.Empty(bob.GetHandbookPagesWithFilter("other", null, null).Data);
            // With a size limit of 1 the vault's page is returned, and with 0 it is not.
            Assert.Single(bob.GetAllConnectionHandbookBelowMaximumSize(vaultID, 1).Data);
            Assert.Empty(bob.GetAllConnectionHandbookBelowMaximumSize(vaultID, 0).Data);
            // A summary with no ID matches no page.
            Assert.Equal(SaveResult.NotFound, client.UpdateConnectionHandbookPageSummaries(new[] { new ConnectionHandbookPageSummary() }).Result);
            Assert.Equal(SaveResult.Success, client.DeleteConnectionHandbookHistoryForPage(entry.IDString, page.ID.ToString()).Result);
            Assert.Empty(bob.GetConnectionHandbookPagesHistory(entry.ID).Data);
            // Once the history is deleted, deleting it again gives NotFound.
            Assert.Equal(SaveResult.NotFound, client.DeleteConnectionHandbookHistoryForPage(entry.IDString, page.ID.ToString()).Result);

            var picture = new AttachmentItem { ConnectionID = entry.ID, Title = "shot.png", IsPrivate = true, PrivateSubType = "handbook" };
            // SaveAttachment stores the record and sets its ID, and the content is then uploaded
            // under that ID.
            client.SaveAttachment(picture);
            client.UploadAttachmentDocument(picture.ID, Encoding.UTF8.GetBytes("png"));
            Assert.Equal(picture.ID, bob.GetPrivateAttachments(entry.IDString, "handbook").Data.Single().ID);
            // The embedded attachment comes back as Base64; decoding it gives the uploaded bytes
            // back.
            Assert.Equal("png", Encoding.UTF8.GetString(Convert.FromBase64String(bob.GetEmbeddedAttachment(entry.IDString, "handbook").Data)));
            Assert.Single(bob.GetAttachmentsInVaultRespectingSizeConstraint(vaultID, 1).Data);
            Assert.Empty(bob.GetAttachmentsInVaultRespectingSizeConstraint(Guid.NewGuid(), 1).Data);
            Assert.Equal(SaveResult.Success, client.DeleteAttachment(picture).Result);
            // A second delete gives NotFound, and the embedded content is gone as well.
            Assert.Equal(SaveResult.NotFound, client.DeleteAttachment(picture).Result);
            Assert.Equal(SaveResult.NotFound, bob.GetEmbeddedAttachment(entry.IDString, "handbook").Result);

            // The message goes to both users, and each gets a copy of their own: after the second
            // user deletes theirs, the first still has one.
            client.SendSecureMessage(new Daldevel.Server.Models.Shared.Models.SecureMessage.SecureMessageSaveModel { Subject = "key", Recipients = new[] { aliceID, bobID } });
            var message = bob.GetSecureMessages().Data.Single();
            Assert.Equal(SaveResult.NotFound, bob.GetSecureAttachment(message.ID.ToString(), Guid.NewGuid().ToString()).Result);
            Assert.Equal(SaveResult.Success, bob.DeleteSecureMessages().Result);
            Assert.Empty(bob.GetSecureMessages().Data);
            Assert.Single(client.GetSecureMessages().Data);
        }

        [Fact]
        public void LogLinesUpdatedEndedAndLastUsageAdministrationLogsLoginAttemptsAndProfilers()
        {
            var client = AddDataSource().Client;
            // A sign-in with the wrong password counts as a failed attempt, so together with the
            // first sign-in there are two login attempts at the check below.
            AddDataSource("bob", "wrong", ready: false);
            var entryID = Guid.NewGuid();
            // Updating before any log line exists for this entry ID gives NotFound; after
            // AddLogEntry the update succeeds and adds the comment to the same line.
            Assert.Equal(SaveResult.NotFound, client.UpdateLogEntry(new ConnectionLogEntity { ConnectionID = entryID, Comment = "why" }).Result);
            client.AddLogEntry(new ConnectionLogEntity { ConnectionID = entryID, Message = "opened" }, null, null);
            Assert.Equal(SaveResult.Success, client.UpdateLogEntry(new ConnectionLogEntity { ConnectionID = entryID, Comment = "why" }).Result);
            Assert.Equal(("opened", "why"), (client.GetLogEntries(new LogFilterEntity { ConnectionID = entryID }).Data.Single().Message, client.GetLogEntries(new LogFilterEntity { ConnectionID = entryID }).Data.Single().Comment));
            // Ending the log entry succeeds once; a second call finds nothing left to end.
            Assert.Equal(SaveResult.Success, client.UpdateLogEntryEnd(new UpdateLogEntryEntity()).Result);
            Assert.Equal(SaveResult.NotFound, client.UpdateLogEntryEnd(new UpdateLogEntryEntity()).Result);
            Assert.Single(client.GetConnectionLastUsageLog().Data);

            // No administration log exists until SaveUser writes one.
            Assert.Empty(client.GetAdministrationLogs(new LogAdministrationFilter()).Data);
            client.SaveUser(new UserEntity { ID = Guid.NewGuid(), Name = "carol" }, SaveUserElement.All);
            Assert.Single(client.GetAdministrationLogs(new LogAdministrationFilter()).Data);
            Assert.Equal(2, client.GetLoginAttempt(new LoginAttemptFilterEntity()).Data.Length);
            Assert.Empty(client.GetLogMessages(new LogServerFilter()).Data);

            // With profiling on, the profiler lines end with the method and path of the call they
            // record.
            client.ProfilerEnabled = true;
            Assert.Contains(client.GetLogProfilers().Data, p => p.EndsWith("GET /api/logprofilers"));
        }

        [Fact]
        public void UsersRolesAndVaultsKeptWithTheirHistoryAssignmentsPagesAndDeletes()
        {
            var alice = AddDataSource();
            var client = alice.Client;
            var bob = AddDataSource("bob", "pa55").Client;

            Assert.Equal(SaveResult.Success, client.SaveUser(new UserEntity { ID = bobID, Name = "bob", DisplayName = "Bob B" }, SaveUserElement.All).Result);
            // Saving the user creates history version 1, whose JSON holds the name; version 2 does
            // not exist.
            Assert.Contains("\"name\":\"bob\"", bob.GetUserInfoHistoryData(1).Data);
            Assert.Equal(SaveResult.NotFound, bob.GetUserInfoHistoryData(2).Result);
            Assert.Equal(2, bob.GetUsersList().Data.Length);
            // With a page size of 1 the total is still 2, and page 2 holds one user.
            Assert.Equal(2, bob.GetUsersListPage(new Daldevel.Server.ApiWrapper.Paging.PagingParameters { PageSize = 1 }).Data.TotalCount);
            Assert.Single(bob.GetUsersListPage(new Daldevel.Server.ApiWrapper.Paging.PagingParameters { PageNumber = 2, PageSize = 1 }).Data.Data);
            Assert.Equal(SaveResult.Success, bob.PatchUserProfile(new Daldevel.Server.ApiWrapper.Models.UserProfilePatchModel()).Result);
            // The roaming setting is NotFound until it has been saved.
            Assert.Equal(SaveResult.NotFound, bob.GetUserRoamingSettings(UserRoamingSettingType.Default, null).Result);
            Assert.Equal(SaveResult.Success, bob.SaveUserRoamingSetting(new Daldevel.Server.Models.UserRoamingSettingModel()).Result);
            Assert.Equal(SaveResult.Success, bob.GetUserRoamingSettings(UserRoamingSettingType.Default, null).Result);
            Assert.Equal(SaveResult.NotFound, client.UpdateUser(new UserEntity { ID = Guid.NewGuid() }).Result);
            Assert.Equal(SaveResult.Success, client.DeleteUserInfo(bobID).Result);
            // After the user info is deleted, that user can no longer sign in, so the data source
            // is added with ready false.
            AddDataSource("bob", "pa55", ready: false);

            var role = new RoleEntity { ID = Guid.NewGuid(), Name = "ops" };
            client.SaveRole(role);
            Assert.Single(client.GetRolesBasic().Data);
            Assert.Equal(1, client.GetRolesBasicPage(new Daldevel.Server.ApiWrapper.Paging.PagingParameters()).Data.TotalCount);
            Assert.Equal(SaveResult.Success, client.SaveRoleAssignments(role.ID, new[] { new RoleAssignment() }).Result);
            Assert.Single(client.GetRoleAssignments(role.ID).Data);
            Assert.Equal(SaveResult.Success, client.DeleteRoleInfo(role.ID).Result);
            // Deleting the role also removes its assignments, so looking them up gives NotFound.
            Assert.Equal(SaveResult.NotFound, client.GetRoleAssignments(role.ID).Result);

            var vault = new RepositoryEntity { ID = Guid.NewGuid(), Name = "prod" };
            var other = new RepositoryEntity { ID = Guid.NewGuid(), Name = "mine", IsPrivate = true };
            client.SaveRepository(vault);
            client.SaveRepository(other);
            // Even with includePrivateVault true, only the non-private "prod" vault is returned.
            Assert.Equal("prod", client.GetRepositories(includePrivateVault: true).Data.Single().Name);
            Assert.False(client.IsPasswordProtected(vault.ID).Data);
            var entry = SaveEntry(alice, vault.ID);
            // Deleting a vault with an unknown target vault gives NotFound; with the other vault
            // as target it succeeds and the entry moves there, as GetConnection shows.
            Assert.Equal(SaveResult.NotFound, client.DeleteRepository(vault.ID, Guid.NewGuid()).Result);
            Assert.Equal(SaveResult.Success, client.DeleteRepository(vault.ID, other.ID).Result);
            Assert.Equal(other.ID.ToString(), (string)client.GetConnection(entry.ID).Data.repositoryID);
            Assert.Equal(SaveResult.NotFound, client.GetRepository(vault.ID).Result);
        }

        [Fact]
        public void DomainUsersImportedSubscriptionsTwoFactorAuthenticationModesAndServerFacts()
        {
            var client = AddDataSource().Client;
            var domainID = Guid.NewGuid();
            Assert.Equal(SaveResult.Success, client.CreateDomainConfiguration(new { id = domainID, domain = "corp", users = new[] { new { userName = "carol" } } }).Result);
            // A second configuration with the same ID gives Error.
            Assert.Equal(SaveResult.Error, client.CreateDomainConfiguration(new { id = domainID }).Result);
            Assert.Single(client.GetDomainConfigurations().Data);
            Assert.Single(client.GetDomainUsers("corp").Data);
            var imported = client.ImportDomainUsers(new object[] { new { domain = "corp", userName = "carol" }, new { domain = "corp", userName = "dave" } });
            // The user found in the domain's list is imported; the one not found gives NotFound,
            // leaving three users in all.
            Assert.Equal(new[] { SaveResult.Success, SaveResult.NotFound }, imported.Select(i => i.Result));
            Assert.Equal(3, client.GetUsersList().Data.Length);
            Assert.Equal(2, client.SupportedServerUserTypes().Data.Length);
            Assert.Equal(SaveResult.Success, client.DeleteDomainConfigurations(domainID).Result);
            Assert.Equal(SaveResult.NotFound, client.GetDomainConfiguration(domainID).Result);

            Assert.Equal(SaveResult.NotFound, client.SaveSubscriptions(new[] { new SubscriptionEntity() }).Result);
            Assert.Empty(client.GetUsersWithSubscription().Data);

            // Backup codes cannot be made before two-factor is configured; once it is, ten
            // distinct codes come back.
            Assert.Equal(SaveResult.Error, client.GenerateAlternateBackupCodes().Result);
            client.SaveTwoFactorAuthenticationConfiguration(new { authenticationType = "GoogleAuthenticator" });
            var factor = client.GetEncrypted2FAInfo(aliceID).Data;
            Assert.True(factor.IsConfigured);
            // The key stays the same across calls for the same user and differs for the other
            // user.
            Assert.Equal((TwoFactorAuthenticationType.GoogleAuthenticator, factor.Key), (client.GetEncrypted2FAInfo(aliceID).Data.AuthenticationType, client.GetEncrypted2FAInfo(aliceID).Data.Key));
            Assert.NotEqual(factor.Key, client.GetEncrypted2FAInfo(bobID).Data.Key);
            Assert.Equal(10, client.GenerateAlternateBackupCodes().Data.Distinct().Count());
            // The modes are NotFound until they have been set.
            Assert.Equal(SaveResult.NotFound, client.GetAuthenticationModes().Result);
            client.SetAuthenticationModes(new { password = true });
            Assert.Contains("password", client.GetAuthenticationModes().Data.ToString());

            // A null issue gives Error, while an empty Issue is accepted.
            Assert.Equal(SaveResult.Error, client.ReportAnIssue(null).Result);
            Assert.Equal(SaveResult.Success, client.ReportAnIssue(new Issue()).Result);
            Assert.Equal(SaveResult.Success, client.GetServerDiagnostic().Result);
            Assert.Equal(SaveResult.Success, client.GetPublicWebInstanceInformation().Result);
        }

        [Fact]
        public void AnEntryUnsealedTellsTheAdministratorsAndOverridesAreHashed()
        {
            var alice = AddDataSource();
            var client = alice.Client;
            var bob = AddDataSource("bob", "pa55").Client;
            // The entry starts sealed, so its owner cannot seal it again; the non-administrator
            // unseals it once, and a second unseal gives Error.
            var entry = SaveEntry(alice, Guid.Empty, SealState.Sealed);
            Assert.False(client.CanSealConnection(entry.IDString).Data);
            Assert.Equal(SaveResult.Success, bob.UnsealConnection(entry.IDString).Result);
            Assert.Equal(SaveResult.Error, bob.UnsealConnection(entry.IDString).Result);
            Assert.True(client.CanSealConnection(entry.IDString).Data);
            // Afterwards the owner can seal the entry but the non-administrator cannot. The unseal
            // notice goes only to the first user, as a message titled "Entry unsealed".
            Assert.False(bob.CanSealConnection(entry.IDString).Data);
            Assert.Equal("Entry unsealed", client.GetSecureMessages().Data.Single().Subject);
            Assert.Empty(bob.GetSecureMessages().Data);

            string hash = client.GetConnectionOverridesHash().Data;
            // An empty override is rejected, and the overrides hash stays as it was.
            Assert.Equal(SaveResult.Error, client.SaveConnectionOverride(new ConnectionOverrideInfoEntity()).Result);
            Assert.Equal(hash, client.GetConnectionOverridesHash().Data);

            // The link is built under the server's address, in its "send/" path.
            Assert.StartsWith(server.Address + "send/", client.DaldevelSendCreateLink(new Daldevel.Server.ApiWrapper.Models.DaldevelSendMessage()).Data);
            Assert.Equal(SaveResult.Error, client.DaldevelSendSendMessage(new Daldevel.Server.ApiWrapper.Models.DaldevelSendMessage()).Result);
        }
    }
}
