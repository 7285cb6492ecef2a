/*
 * Exercises data source handling through the services in ServiceContainer and the static managers.
 * The areas covered are adding and selecting a source, its change events, migration, the private
 * vault, reload from saved options and deletion, default selection, policy application, license
 * checks, online drive sign-in and the WebDAV helper. Each test that changes global state opens a
 * Restore first; Restore captures the options, the selection and the serial, and on Dispose puts
 * them back and saves them. Add saves each new source to the sensitive options, which lets
 * OptionManager.LoadSensitiveOptions rebuild it as a new object. Dialog prompts are answered from
 * AlertDialog.Answers in the order they are queued.
 */
using System.Text;
using Android.App;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Servers;
using Xunit;

namespace Daldevel.Tests
{
    [Collection("Program")]
    public class DataSourceTests
    {
        /// <summary>
        /// Both services are resolved once per test instance, from the same container that the
        /// managers use.
        /// </summary>
        private readonly IDataSourceService dataSources = ServiceContainer.Resolve<IDataSourceService>();

        private readonly IRegistrationService registration = ServiceContainer.Resolve<IRegistrationService>();

        public DataSourceTests(ProgramFixture program)
        {
            // Fails early if the program fixture did not start its client, which every test here
            // needs.
            Assert.NotNull(program.Application.Client);
        }

        /// <summary>
        /// Keeps the configured data sources, the selected one and the options a test changes, and
        /// puts them back after.
        /// </summary>
        private sealed class Restore : IDisposable
        {
            /// <summary>
            /// Captured when a test runs "using var restore = new Restore()", so Dispose puts
            /// everything back at the end of the method, even when an assertion fails.
            /// </summary>
            private readonly BaseConnectionDataSource[] sources = OptionManager.OptionSensitive.DataSources;
            private readonly BaseConnectionDataSource selected = ConnectionManager.DataSource;
            private readonly Guid last = OptionManager.Options.LastDataSourceGuid;
            private readonly bool reopenLast = OptionManager.Options.ReOpenLastDatasource;
            private readonly bool defaultRegistration = OptionManager.Options.UseDefaultRegistration;
            private readonly string serial = RegistrationManager.Serial;

            public void Dispose()
            {
                OptionManager.OptionSensitive.DataSources = sources;
                ConnectionManager.DataSource = selected;
                OptionManager.Options.LastDataSourceGuid = last;
                OptionManager.Options.ReOpenLastDatasource = reopenLast;
                OptionManager.Options.UseDefaultRegistration = defaultRegistration;
                RegistrationManager.Serial = serial;
                // Saving both option sets keeps the stored options in line with the restored
                // values, so a later LoadSensitiveOptions call does not bring back sources a test
                // added.
                OptionManager.SaveOptions(false);
                OptionManager.SaveOptionsSensitive();
                // Drops answers a failed test did not use, so they cannot answer prompts in a
                // later test.
                AlertDialog.Answers.Clear();
            }
        }

        /// <summary>A new data source of the kind, with the kind's default settings, added to the options.</summary>
        private static BaseConnectionDataSource Add(string kind, string name)
        {
            // If FindType knows no such kind, the type is loaded by name from the Daldevel
            // assembly. For example, "XmlConnectionDataSource" becomes
            // "Daldevel.RemoteDesktopManager.Business.DataSources.XmlConnectionDataSource,
            // Daldevel".
            var dataSource = (BaseConnectionDataSource)Activator.CreateInstance(DataSourceTypeManager.FindType(kind) ?? Type.GetType("Daldevel.RemoteDesktopManager.Business.DataSources." + kind + ", Daldevel"));
            DataSourceTypeManager.SetDefaultSettings(dataSource);
            dataSource.Name = name;
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Append(dataSource).ToArray();
            // Saving here is what lets LoadSensitiveOptions later rebuild the source from stored
            // options.
            OptionManager.SaveOptionsSensitive();
            return dataSource;
        }

        [Fact]
        public void LocalDataSourceIsAddedSelectedKeptAndDeleted()
        {
            using var restore = new Restore();
            // Starting from an empty list lets the test assert an empty list after the deletion
            // below.
            OptionManager.OptionSensitive.DataSources = Array.Empty<BaseConnectionDataSource>();
            var added = Add("XmlConnectionDataSource", "Local vault");

            Assert.Same(added, dataSources.FindDataSource(added.ID));
            // The lowercased IDString still finds the source, so the DBID lookup does not depend
            // on case.
            Assert.Same(added, dataSources.FindDataSourceByDBID(added.IDString.ToLowerInvariant()));

            var events = new List<string>();
            IDataSourceService.DataSourceChangingEventHandler changing = (s, e) => events.Add("changing " + e.NewDataSource.Name);
            // This handler reads the name from the current engine, not from the event, so it
            // records which engine is current when the event fires.
            IDataSourceService.DataSourceChangedEventHandler changed = (s, e) => events.Add("changed " + EngineCurrencyManager.DataSourceEngine?.DataSource.Name);
            dataSources.DataSourceChanging += changing;
            dataSources.DataSourceChanged += changed;
            try
            {
                // These three calls follow the same order as a user's switch: the changing event,
                // then selection, then the changed event. The event list is checked in that order.
                Assert.True(dataSources.InvokeDataSourceChanging(dataSources.DataSource, added));
                var engine = DataSourceManager.SelectDataSource(added.ID);
                dataSources.InvokeDataSourceChanged(added);

                Assert.Equal(new[] { "changing Local vault", "changed Local vault" }, events);
                Assert.Same(engine, EngineCurrencyManager.DataSourceEngine);
                Assert.Equal(added.ID, OptionManager.Options.LastDataSourceGuid);
                // Selecting the source also sets it as the license data source and stores it as
                // the last-used one.
                Assert.Equal(added.ID, RegistrationManager.LicenseDatasourceID);
                Assert.Equal(RegistrationStatus.Unregistered, registration.CheckRegistration());
                Assert.True(dataSources.IsDataSourceOnline(added));
            }
            finally
            {
                // The handlers are removed in finally because the service outlives the test and
                // would otherwise keep adding to this list.
                dataSources.DataSourceChanging -= changing;
                dataSources.DataSourceChanged -= changed;
            }

            var entry = ConnectionManager.CreateConnectionInstance(ConnectionType.RDPConfigured, false);
            entry.Name = "kept";
            entry.ClearTextPassword = "plain";
            ConnectionManager.SaveConnection(null, entry);
            var migration = ServiceContainer.Resolve<IMigrationConnectionService>();
            // The test expects true on the first migration of the engine and false when the same
            // engine is migrated again.
            Assert.True(migration.MigrateDataSource(added.Engine));
            Assert.False(migration.MigrateDataSource(added.Engine));

            var privateVault = ServiceContainer.Resolve<IPrivateConnectionService>();
            Assert.True(privateVault.IsSupported());
            // The private vault stores its content apart from the selected source: the search
            // pattern "MI*" finds "mine", yet the source's engine does not list it.
            privateVault.SaveConnectionContent(SerializationManager.SaveObjectToString(new Connection { Name = "mine", ConnectionType = ConnectionType.SSHShell }));
            Assert.Single(privateVault.FindConnectionIDByName(new PrivateVaultSearchParameter { SearchString = "MI*" }).ConnectionIDs);
            Assert.DoesNotContain(added.Engine.Connections, c => c.Name == "mine");

            // Reloading the options builds new data source objects from storage, hence NotSame.
            // After the reload, the password that was saved as ClearTextPassword is found in
            // HostPassword and ClearTextPassword is empty.
            OptionManager.LoadSensitiveOptions();
            var reopened = (XmlConnectionDataSource)dataSources.FindDataSource(added.IDString);
            Assert.NotSame(added, reopened);
            var kept = Assert.Single(reopened.Engine.Connections, c => c.Name == "kept");
            Assert.Equal(string.Empty, kept.ClearTextPassword);
            Assert.Equal("plain", kept.HostPassword);

            // An offline cache file is created beside the engine's offline file name, so the test
            // can see that deleting the source also removes it.
            string offline = Path.GetDirectoryName(FileManager.GetOfflineFileName(reopened.Engine));
            Directory.CreateDirectory(offline);
            File.WriteAllText(Path.Combine(offline, "Default.xml"), "<cache/>");
            // The return value is 0 when the source is deleted and -1 when no source has that ID,
            // as the second call shows.
            Assert.Equal(0, DataSourceManager.DeleteConnectionDataSource(reopened.IDString));
            Assert.Empty(dataSources.DataSources);
            OptionManager.LoadSensitiveOptions();
            Assert.Empty(dataSources.DataSources);
            // Polls for up to 5000 ms, because the test allows the cache directory to disappear
            // after the delete call has returned.
            Assert.True(SpinWait.SpinUntil(() => !Directory.Exists(offline), 5000));
            Assert.Equal(-1, DataSourceManager.DeleteConnectionDataSource(reopened.IDString));
        }

        [Fact]
        public void SQLiteEntriesComeBackAfterARestart()
        {
            using var restore = new Restore();
            var added = Add("SQLiteConnectionDataSource", "Local database");
            // The target data source is passed explicitly, so the entry goes to this source even
            // though it is not selected.
            ConnectionManager.SaveConnection(added, new Connection { ID = Guid.NewGuid(), Name = "in sqlite", ConnectionType = ConnectionType.SSHShell });

            OptionManager.LoadSensitiveOptions();
            var reopened = dataSources.FindDataSource(added.ID);
            Assert.IsType<SQLiteConnectionDataSource>(reopened);
            Assert.Contains(reopened.Engine.Connections, c => c.Name == "in sqlite");
        }

        [Fact]
        public void DefaultAndSelectionFollowTheOptions()
        {
            using var restore = new Restore();
            OptionManager.OptionSensitive.DataSources = Array.Empty<BaseConnectionDataSource>();
            Assert.Null(dataSources.GetDefaultDataSource());
            var first = Add("XmlConnectionDataSource", "first");
            var second = Add("XmlConnectionDataSource", "second");
            // A fixed DBID that the lookups below parse as a GUID.
            second.DBID = "C0FFEE00-0000-0000-0000-000000000001";

            // With no default set, the first source in the list is the default.
            Assert.Same(first, dataSources.GetDefaultDataSource());
            ServiceContainer.Resolve<IOptionService>().SetDataSourceToDefault(second.ID);
            Assert.Same(second, dataSources.GetDefaultDataSource());
            OptionManager.Options.ReOpenLastDatasource = true;
            // With ReOpenLastDatasource on, OptionManager.GetDefaultDataSource gives null; once it
            // is off, the default set above is returned again.
            Assert.Null(OptionManager.GetDefaultDataSource());
            OptionManager.Options.ReOpenLastDatasource = false;
            Assert.Same(second, OptionManager.GetDefaultDataSource());

            // Passing true also matches the GUID against DBID; without it the same GUID finds
            // nothing, since it differs from the source's ID.
            Assert.Same(second, DataSourceManager.FindDataSource(new Guid(second.DBID), true));
            Assert.Null(DataSourceManager.FindDataSource(new Guid(second.DBID)));

            ConnectionManager.DataSource = first;
            // An unknown ID gives null and leaves the current selection as it was.
            Assert.Null(DataSourceManager.SelectDataSource(Guid.NewGuid()));
            Assert.Same(first, dataSources.DataSource);
            Assert.Equal("first", dataSources.DataSource.Name);
        }

        [Fact]
        public void PoliciesOfTheSettingsAreApplied()
        {
            using var restore = new Restore();
            var lockService = ServiceContainer.Resolve<ILockService>();
            // Restore does not cover the authenticator key or the policy, so they are saved here
            // and put back in finally.
            string googleKey = lockService.GoogleAuthenticatorKey;
            var policy = PolicyManager.Policy;
            try
            {
                ConnectionManager.DataSource = Add("XmlConnectionDataSource", "policies");
                OptionManager.Options.UseDefaultRegistration = true;
                lockService.GoogleAuthenticatorKey = string.Empty;

                var settings = new DataSourceSettings { DBID = "ABC-DBID", HideRegistration = true, ForceApplicationGoogleAuthentification = true };
                // The call returns false. It copies the DBID to the selected source, turns off
                // UseDefaultRegistration because of HideRegistration, and leaves the authenticator
                // key empty when no answer is queued.
                Assert.False(dataSources.ApplyPolicies(settings));
                Assert.Equal("ABC-DBID", dataSources.DataSource.DBID);
                Assert.False(OptionManager.Options.UseDefaultRegistration);
                Assert.Empty(lockService.GoogleAuthenticatorKey);

                // The first answer picks Configure and the second supplies the key. With a key in
                // place, ApplyPolicies returns true.
                AlertDialog.Answers.Enqueue((UIResources.lblConfigure, null));
                AlertDialog.Answers.Enqueue((UIResources.butOk, "JBSWY3DPEHPK3PXP"));
                Assert.True(dataSources.ApplyPolicies(settings));
                Assert.Equal("JBSWY3DPEHPK3PXP", lockService.GoogleAuthenticatorKey);

                // A policy that forces MFA passes while a key is set and fails once the key is
                // cleared, even with empty settings.
                PolicyManager.Policy = new Policy { ForceApplicationMFA = true };
                Assert.True(dataSources.ApplyPolicies(new DataSourceSettings()));
                lockService.GoogleAuthenticatorKey = string.Empty;
                Assert.False(dataSources.ApplyPolicies(new DataSourceSettings()));
                PolicyManager.Policy = policy;

                // The policy is back to the saved one here, so only
                // ForceOfflineModeEnhancedSecurity makes this call return false.
                Assert.False(dataSources.ApplyPolicies(new DataSourceSettings { ForceOfflineModeEnhancedSecurity = true }));
            }
            finally
            {
                PolicyManager.Policy = policy;
                lockService.GoogleAuthenticatorKey = googleKey;
            }
        }

        [Fact]
        public void LicenceChecksRefuseWhatTheServerDidNotIssue()
        {
            using var restore = new Restore();
            var source = Add("XmlConnectionDataSource", "licensed");
            // The engine lists a license with this serial but no SerialJwt.
            source.Engine.Licenses = new[] { new Daldevel.RemoteDesktopManager.Business.Entities.DataSourceLicense { Serial = "ABCDE-12345-FGHIJ-67890" } };

            registration.Serial = null;
            Assert.Equal(RegistrationStatus.Unregistered, registration.CheckRegistration());
            Assert.False(registration.IsValidLicense("ABCDE-12345-FGHIJ-67890"));
            registration.Serial = "ABCDE-12345-FGHIJ-67890";
            // Setting the serial moves the status from Unregistered to Invalid, with no trial
            // days, no upgrade expiration and no enterprise validation.
            Assert.Equal(RegistrationStatus.Invalid, registration.CheckRegistration());
            Assert.False(registration.IsTrial);
            Assert.Equal(0, registration.TrialRemainingDays);
            Assert.Null(registration.UpgradeExpiration);
            Assert.False(registration.ValidateEnterprise());

            // The test expects SerialJwt to stay empty after this call.
            RegistrationManager.UpdateJwtLicense(source, "ABCDE-12345-FGHIJ-67890");
            Assert.True(string.IsNullOrEmpty(source.Engine.Licenses[0].SerialJwt));
            ConnectionManager.DataSource = source;
            // After the changed event the serial is null again and the status is back to
            // Unregistered, and the source is not treated as enterprise.
            dataSources.InvokeDataSourceChanged(source);
            Assert.Null(registration.Serial);
            Assert.Equal(RegistrationStatus.Unregistered, registration.CheckRegistration());
            Assert.False(dataSources.IsEnterpriseDataSource(source.Engine));
        }

        [Fact]
        public void OnlineDriveSignsInOnlyToAnAccountThatExists()
        {
            // An account the test client does not know yields no drives and no sign-in.
            var drive = new DaldevelOnlineDriveManager("nobody@example.test", "http://127.0.0.1", false);
            Assert.Empty(drive.GetDriveDataSources());
            Assert.False(drive.IsLogged);

            // Registers an account whose password is "right" and which has one drive named "Drive
            // A". The account is removed in finally so later tests do not see it.
            RDMOWebApiClient.SetAccount("someone@example.test", "right", new RDMODriveDataSourceInfo { Name = "Drive A" });
            try
            {
                var known = new DaldevelOnlineDriveManager("someone@example.test", "http://127.0.0.1", false);
                AlertDialog.Answers.Enqueue((UIResources.butOk, "wrong"));
                // The wrong password makes Login return null. The answer queued next is used when
                // GetDriveDataSources runs, and with it the drive is listed.
                Assert.Null(known.Login(true, null));
                AlertDialog.Answers.Enqueue((UIResources.butOk, "right"));
                Assert.Equal("Drive A", Assert.Single(known.GetDriveDataSources()).Name);
            }
            finally
            {
                RDMOWebApiClient.RemoveAccount("someone@example.test");
                AlertDialog.Answers.Clear();
            }
        }

        [Fact]
        public void OnlineServicesSignInThroughTheRegisteredService()
        {
            var online = ServiceContainer.Resolve<IRDMOService>();
            RDMOWebApiClient.SetAccount("cloud@example.test", "right");
            OptionManager.Options.RDMOUserName = "cloud@example.test";
            try
            {
                AlertDialog.Answers.Enqueue((UIResources.butOk, "right"));
                // The sign-in prompt takes the queued password. Logout then clears IsLogged.
                Assert.True(online.Login(true, true));
                Assert.True(online.IsLogged);
                online.Logout(false);
                Assert.False(online.IsLogged);
            }
            finally
            {
                RDMOWebApiClient.RemoveAccount("cloud@example.test");
                OptionManager.Options.RDMOUserName = string.Empty;
                AlertDialog.Answers.Clear();
            }
        }

        [Fact]
        public void WebDavHelperUploadsAndDownloadsOneFile()
        {
            using var server = new WebDavServer { Credential = new System.Net.NetworkCredential("dav", "secret") };
            var address = new Uri(server.Address);
            // CompleteDirectories names the file the helper reads and writes inside DirectoryName.
            var helper = new WebDavHelper { DirectoryName = "/" };
            helper.CompleteDirectories = "vault.xml";

            Assert.Equal(CompletionCode.Success, helper.Connect(address.Host, address.Port, false, "dav", "secret"));
            // Before anything is uploaded, the download still succeeds and DownloadedItem is
            // empty.
            Assert.True(helper.GetConnections());
            Assert.Empty(helper.DownloadedItem);

            byte[] content = Encoding.UTF8.GetBytes("<Connections><Connection /></Connections>");
            Assert.True(helper.SaveConnection(content));
            // After an upload, NeedsRefresh is true until the file has been downloaded again.
            Assert.True(helper.NeedsRefresh());
            Assert.True(helper.GetConnections());
            Assert.Equal(content, helper.DownloadedItem);
            Assert.False(helper.NeedsRefresh());

            // Connecting succeeds even though "/gone" does not exist. Saving then returns false,
            // and reading throws with RemoteFileNotFound in its message.
            var missing = new WebDavHelper { DirectoryName = "/gone" };
            missing.CompleteDirectories = "vault.xml";
            Assert.Equal(CompletionCode.Success, missing.Connect(address.Host, address.Port, false, "dav", "secret"));
            Assert.False(missing.SaveConnection(content));
            var error = Assert.ThrowsAny<Exception>(() => missing.GetConnections());
            Assert.Contains(CompletionCode.RemoteFileNotFound.ToString(), error.Message);

            var refused = new WebDavHelper { DirectoryName = "/" };
            refused.CompleteDirectories = "vault.xml";
            // A wrong password already fails at Connect, with AuthenticationFailed.
            Assert.Equal(CompletionCode.AuthenticationFailed, refused.Connect(address.Host, address.Port, false, "dav", "wrong"));
        }
    }
}
