/*
 * Tests the kinds of entries: the type registries and the host accessors of the type service,
 * data-entry clean-up and default action, document types and content, session tools and add-ons,
 * the support service and compatibility report, and VPN opening and inheritance. It also tests EC2
 * synchronization and its refusal. Each test instance first ensures a local data source exists,
 * and entries saved with ConnectionManager.SaveConnection go into that source's engine, where
 * later lookups such as parent folders, credentials and synchronized hosts find them. Started
 * intents and shown alert dialogs are recorded in Context.StartedIntents and AlertDialog.Shown,
 * and the tests read those lists. The private helpers at the end build VPN settings, inheriting
 * entries and EC2 synchronizers, run a synchronization and list its entries.
 */
using Android.Content;
using Daldevel.Cloud;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.VPNOpeners;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using global::Services.Android.Utils.CompatibilityUtils;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// The collection provides the shared ProgramFixture, and it keeps these tests from running in
    /// parallel with other tests that change the same global data source.
    /// </summary>
    [Collection("Program")]
    public class EntryTypeTests
    {
        public EntryTypeTests(ProgramFixture program)
        {
            // Runs for every test, because xUnit builds an instance per test. It gives
            // SaveConnection and EngineCurrencyManager.DataSourceEngine a local source to work
            // with.
            TestHost.EnsureLocalDataSource();
        }

        [Fact]
        public void RegistriesFindTheirKindsAndTheTypeServiceReadsAndWritesTheHost()
        {
            var types = ServiceContainer.Resolve<IConnectionTypeService>();
            // The RDP kind is looked up with an empty string as the second argument, and the
            // descriptor it returns reports that same kind.
            Assert.Equal(ConnectionType.RDPConfigured, types.Find(ConnectionType.RDPConfigured, string.Empty).ConnectionType);
            Assert.True(types.SupportOpen(ConnectionType.RDPConfigured, string.Empty));
            Assert.Equal(DocumentConnectionType.PDF, DocumentTypeManager.Find(DocumentConnectionType.PDF, null).ConnectionType);
            Assert.Equal(DataEntryConnectionType.Credential, DataEntryConnectionTypeManager.Find(DataEntryConnectionType.Credential, null).ConnectionType);
            Assert.NotNull(GroupConnectionTypeManager.Find(GroupConnectionType.Folder, null));
            Assert.NotNull(CredentialTypeManager.Find(CredentialResolverConnectionType.KeePass, null));
            Assert.NotNull(ContactTypeManager.Find(ContactConnectionType.Azure, null));
            Assert.NotNull(SessionToolTypeManager.Find(SessionToolConnectionType.CommandLine, null));
            Assert.True(VPNManager.SupportCredentials(VPNApplication.Custom, null));
            Assert.IsType<EC2SyncDescriptor>(SyncTypeManager.Find(SyncConnectionType.EC2, null));
            Assert.NotNull(ServiceContainer.Resolve<ITwoFactorService>().Find(TwoFactorAuthenticationType.GoogleAuthenticator));
            Assert.NotEmpty(DataSourceTypeManager.DataSourceTypes);
            // The name ID for a configured RDP entry is the shared "ConnectionType_RDP" key.
            Assert.Equal("ConnectionType_RDP", ServiceContainer.Resolve<INameIDService>().GetNameID(ConnectionType.RDPConfigured, null));

            var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured };
            // "srv:3390" is split on the colon. GetHost returns "srv" alone, GetHostPort returns
            // 3390, and GetHostWithPort joins them again as "srv:3390".
            types.SetHostWithPort(entry, "srv:3390");
            types.SetHostDomain(entry, "CORP");
            types.SetHostUserName(entry, "admin");
            Assert.True(types.SetHostPassword(entry, "s3cret"));
            Assert.Equal("srv", types.GetHost(entry));
            Assert.Equal(3390, types.GetHostPort(entry));
            Assert.Equal("srv:3390", types.GetHostWithPort(entry));
            Assert.Equal("CORP", types.GetHostDomain(entry));
            Assert.Equal("admin", types.GetHostUserName(entry));
            Assert.Equal("s3cret", types.GetHostPassword(entry));
            // Prompting for credentials is off on a new entry. The check below shows it follows
            // the entry's PromptCredentials flag.
            Assert.False(types.GetHostHasPromptForCredentials(entry));
            entry.PromptCredentials = true;
            Assert.True(types.GetHostHasPromptForCredentials(entry));
            // An RDP entry needs no custom preparation, so the call returns false. The user name
            // read afterwards shows it was left untouched.
            Assert.False(types.PrepareCustomOpen(entry));
            Assert.Equal("admin", types.GetHostUserName(entry));
        }
        [Fact]
        public void DataEntryCleanUpClearsAbsentKindsAndTheDefaultActionFollowsTheKinds()
        {
            // A bank entry keeps its bank fields through clean-up. A field that belongs to the
            // application-send-key kind, which this entry lacks, is reset to an empty string.
            var entry = DataEntryConnectionTypeManager.CreateConnection(DataEntryConnectionType.Bank);
            entry.DataEntry.BankName = "First Bank";
            entry.DataEntry.ApplicationSendKeyPath = "app.exe";
            DataEntryConnectionTypeManager.CleanUpMultiEntries(entry);
            Assert.Equal("First Bank", entry.DataEntry.BankName);
            Assert.Equal(string.Empty, entry.DataEntry.ApplicationSendKeyPath);

            var credential = DataEntryConnectionTypeManager.CreateConnection(DataEntryConnectionType.Credential);
            // Embedded is asked for, but with no main URL the default action is None. Setting
            // UrlMain makes it Embedded.
            credential.DataEntry.DefaultAction = DefaultEntryAction.Embedded;
            Assert.Equal(OpenConnectionMode.None, DataEntryConnectionTypeManager.GetDefaultAction(credential));
            credential.DataEntry.UrlMain = "https://example.invalid";
            Assert.Equal(OpenConnectionMode.Embedded, DataEntryConnectionTypeManager.GetDefaultAction(credential));
            credential.DataEntry.DefaultAction = DefaultEntryAction.Password;
            Assert.Equal(OpenConnectionMode.Password, DataEntryConnectionTypeManager.GetDefaultAction(credential));
            // Adding a second kind to the entry changes the default action to View, even though
            // Password is set.
            credential.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo(DataEntryConnectionType.ApplicationSendKey, string.Empty));
            Assert.Equal(OpenConnectionMode.View, DataEntryConnectionTypeManager.GetDefaultAction(credential));
        }

        [Fact]
        public void DocumentTypeComesFromTheExtensionAndContentFromTheEntryOrAFile()
        {
            // The extension is matched without regard to case, so ".PDF" gives PDF. An unknown
            // extension gives Default.
            Assert.Equal(DocumentConnectionType.PDF, DocumentTypeManager.GetDocumentTypeFromExtension("report.PDF"));
            Assert.Equal(DocumentConnectionType.Default, DocumentTypeManager.GetDocumentTypeFromExtension("notes.unknownext"));
            Assert.Contains("pdf", DocumentTypeManager.GetFilter(DocumentConnectionType.PDF, null));

            var embedded = new Connection { ConnectionType = ConnectionType.Document };
            embedded.Document.DocumentDataMode = DocumentDataMode.EmbeddedInConnection;
            embedded.Document.Data = System.Text.Encoding.UTF8.GetBytes("embedded text");
            // In embedded mode, the document's Data bytes are read back as UTF-8 text.
            Assert.Equal("embedded text", DocumentTypeManager.ExportDocumentToString(embedded));

            var path = Path.Combine(TestHost.Context.FilesDir.AbsolutePath, "linked.txt");
            File.WriteAllText(path, "linked text");
            var linked = new Connection { ConnectionType = ConnectionType.Document };
            linked.Document.DocumentDataMode = DocumentDataMode.Hyperlink;
            linked.Document.Filename = path;
            // In hyperlink mode, the content is read from the file named in Filename. When that
            // file does not exist, ExportDocumentToBytes returns null instead of throwing.
            Assert.Equal("linked text", DocumentTypeManager.ExportDocumentToString(linked));
            linked.Document.Filename = path + ".missing";
            Assert.Null(DocumentTypeManager.ExportDocumentToBytes(linked));
        }

        [Fact]
        public void SessionToolIsPreparedForItsTargetAndAddOnsKeepTheirHostAndKeys()
        {
            var tool = new Connection { ConnectionType = ConnectionType.Tool, Name = "Run on $HOST$" };
            tool.Tools.ConnectionType = SessionToolConnectionType.CommandLine;
            var target = new Connection { ConnectionType = ConnectionType.RDPConfigured, Host = "srv1" };
            target.Tools.UserName = "operator";
            target.Tools.Password = "pw";
            // Prepare replaces $HOST$ in the tool's name with the target's host. It also takes the
            // user name and password from the target's tool settings, so the prepared copy carries
            // "operator" and "pw".
            var prepared = SessionToolTypeManager.Prepare(tool, target);
            Assert.Equal("Run on srv1", prepared.Name);
            Assert.Equal("operator", prepared.Tools.UserName);
            Assert.Equal("pw", prepared.Tools.Password);
            // The default visibility depends on the tool kind: Always for a command line and Never
            // for BitTitan.
            Assert.Equal(MacroScriptToolVisibility.Always, SessionToolTypeManager.GetDefaultVisibility(tool));
            tool.Tools.ConnectionType = SessionToolConnectionType.BitTitan;
            Assert.Equal(MacroScriptToolVisibility.Never, SessionToolTypeManager.GetDefaultVisibility(tool));

            var addOn = new global::RemoteDesktopManager.AddOn.AmmyyAdminAddOn();
            // SetHost writes the host into the add-on's configuration XML, and GetHost reads the
            // same value back out of that XML.
            var xml = addOn.SetHost(new global::RemoteDesktopManager.AddOn.AmmyyAdminConfiguration().ToXml(), "ammyy-host", null);
            Assert.Equal("ammyy-host", addOn.GetHost(xml, null));

            var addOns = ServiceContainer.Resolve<IAddOnService>();
            var secureCrt = global::RemoteDesktopManager.AddOn.SecureCRTAddOn.ADDON_ID;
            // Encryption is keyed by the add-on ID. The value round-trips with the same ID, and
            // decrypting with another add-on's ID throws.
            var encrypted = addOns.Encrypt("value", secureCrt);
            Assert.NotEqual("value", encrypted);
            Assert.Equal("value", addOns.Decrypt(encrypted, secureCrt));
            Assert.ThrowsAny<Exception>(() => addOns.Decrypt(encrypted, global::RemoteDesktopManager.AddOn.AmmyyAdminAddOn.ADDON_ID));
            Assert.NotEmpty(addOns.AddOnName(secureCrt));

            // An add-on saved with the default language reads back with it.
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(global::RemoteDesktopManager.AddOn.AddOnInfo));
            var saved = new StringWriter();
            // The object is serialized to XML text and read back with the same serializer, then
            // LanguageID is compared.
            serializer.Serialize(saved, new global::RemoteDesktopManager.AddOn.AddOnInfo { LanguageID = "EN" });
            Assert.Equal("EN", ((global::RemoteDesktopManager.AddOn.AddOnInfo)serializer.Deserialize(new StringReader(saved.ToString()))).LanguageID);
        }

        [Fact]
        public void SupportServiceAnswersPerFamilyAndTheReportNamesWhatMobileLacks()
        {
            var support = ServiceContainer.Resolve<ISupportService>();
            var ftp = new Connection { ConnectionType = ConnectionType.FTP };
            // FTP can be opened and edited. SSH can only be edited.
            Assert.True(support.SupportOpen(ftp) && support.SupportEdit(ftp));
            var ssh = new Connection { ConnectionType = ConnectionType.SSH_Shell };
            Assert.False(support.SupportOpen(ssh));
            Assert.True(support.SupportEdit(ssh));

            var bank = DataEntryConnectionTypeManager.CreateConnection(DataEntryConnectionType.Bank_Account);
            // The support checks also work on descriptors. A bank-account entry can be edited, but
            // its password cannot be viewed, while a WiFi entry's password can be viewed.
            var bankDescriptors = support.GetDescriptors(bank);
            Assert.True(support.SupportEdit(bankDescriptors));
            Assert.False(support.SupportViewPassword(bankDescriptors));
            var wifi = support.GetDescriptors(DataEntryConnectionTypeManager.CreateConnection(DataEntryConnectionType.WiFi_Password));
            Assert.True(support.SupportViewPassword(wifi));

            var customVpn = new Connection { ConnectionType = ConnectionType.VPN };
            customVpn.VPN.Application = VPNApplication.Custom;
            // Whether a VPN entry can be opened depends on its application: Custom can be opened,
            // Cisco cannot.
            Assert.True(support.SupportOpen(customVpn));
            customVpn.VPN.Application = VPNApplication.Cisco;
            Assert.False(support.SupportOpen(customVpn));
            Assert.True(support.SupportEdit(new Connection { ConnectionType = ConnectionType.Group }));
            var ammyy = AddOnManager.GetAddOnInfo(new Guid(global::RemoteDesktopManager.AddOn.AmmyyAdminAddOn.ADDON_ID));
            // The descriptor is built from the Ammyy Admin add-on's info, which is looked up by
            // its ID, and adding that kind is supported.
            Assert.True(support.IsAddSupport(new AddOnConnectionTypeDescriptor(ammyy)));

            var web = new Connection { ConnectionType = ConnectionType.Web };
            Assert.Equal(CompatibilityLevel.FullCompatibility, CompatibilityUtils.GetCompatibilityReport(web).LowestCompatibilityLevel);
            // A plain web entry is fully compatible. Setting iLO version 2 together with an
            // external display mode makes the report's lowest level Error.
            web.ILO.Version = ILOVersion.Version2;
            web.DisplayMode = ConnectionDisplayMode.External;
            var report = CompatibilityUtils.GetCompatibilityReport(web);
            Assert.Equal(CompatibilityLevel.Error, report.LowestCompatibilityLevel);
            // The generated message includes the first result's error description.
            Assert.Contains(report.Results[0].ErrorDescription, CompatibilityUtils.GenerateErrorMessage(report));

            // Only a LastPass credential set to redirection is refused.
            var lastPass = new Connection { ConnectionType = ConnectionType.Credential, Name = "LastPass", Credentials = { CredentialType = CredentialResolverConnectionType.LastPassAccount } };
            // The credential is saved so that the RDP entry can find it through
            // CredentialConnectionID.
            ConnectionManager.SaveConnection(null, lastPass);
            var rdp = new Connection { ConnectionType = ConnectionType.RDPConfigured, CredentialConnectionID = lastPass.IDString };
            Assert.Equal(CompatibilityLevel.FullCompatibility, CompatibilityUtils.GetCompatibilityReport(rdp).LowestCompatibilityLevel);
            lastPass.Credentials.LastPassMode = LastPassModeType.Redirection;
            // Saved again after the change, so the next report sees the redirection mode.
            ConnectionManager.SaveConnection(null, lastPass);
            Assert.Equal(CompatibilityLevel.Error, CompatibilityUtils.GetCompatibilityReport(rdp).LowestCompatibilityLevel);
        }

        [Fact]
        public void OpenVPNHandsTheEntryOrItsFolderVpnToTheDeviceAppAndSharesTheGroup()
        {
            var vpns = ServiceContainer.Resolve<IVPNService>();
            var folder = new Connection { ConnectionType = ConnectionType.Group, Name = "Office", Group = "Office" };
            // The folder holds the VPN that entries in the "Office" group inherit, including its
            // group name "office".
            SetVpn(folder, "office-vpn", "folder-user", "folder-pw");
            folder.VPN.VPNGroupName = "office";
            ConnectionManager.SaveConnection(null, folder);

            var own = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "Home PC" };
            SetVpn(own, "home-vpn", "me", "my-pw");
            var first = InheritingEntry("First");
            var second = InheritingEntry("Second");
            // Both entries take the folder's VPN name, user, password and group name here, as the
            // folder-user check shows for the first one.
            vpns.ApplyInheritedVPN(first);
            vpns.ApplyInheritedVPN(second);
            Assert.Equal("folder-user", first.VPN.UserName);

            // Counts the intents started before this point so that only the ones started by this
            // test are examined.
            int before = Context.StartedIntents.Count;
            Assert.True(vpns.OpenVPN(own).Opened);
            Assert.True(vpns.OpenVPN(first).Opened);
            // The second entry inherits the same VPN as the first, which is already open. It
            // reports Ready, and no further intent is started, so only two intents are counted.
            Assert.True(vpns.OpenVPN(second).Ready);
            var intents = Context.StartedIntents.Skip(before).ToArray();
            Assert.Equal(2, intents.Length);
            Assert.Equal(IntentVPNOpener.ActionConnect, intents[0].Action);
            // The intents carry the VPN name, user name and password as the extras "name",
            // "username" and "password". The first is the entry's own VPN, and the second is the
            // folder's.
            Assert.Equal(("home-vpn", "me", "my-pw"), (intents[0].Extras.GetString("name"), intents[0].Extras.GetString("username"), intents[0].Extras.GetString("password")));
            Assert.Equal(("office-vpn", "folder-user", "folder-pw"), (intents[1].Extras.GetString("name"), intents[1].Extras.GetString("username"), intents[1].Extras.GetString("password")));
            Assert.True(vpns.IsOpened(own) && vpns.IsOpened(second));

            // Closing without force returns true, but the VPN stays open while the second entry
            // still shares it. Forced closing ends it and starts a disconnect intent.
            Assert.True(vpns.CloseVPN(first));
            Assert.True(vpns.IsOpened(second));
            Assert.True(vpns.CloseVPN(first, forceClose: true));
            Assert.False(vpns.IsOpened(second));
            Assert.Equal(IntentVPNOpener.ActionDisconnect, Context.StartedIntents[^1].Action);
            Assert.True(vpns.CloseVPN(own));
            Assert.False(vpns.IsOpened(own));
        }

        [Fact]
        public void InheritedVpnSettingsComeFromTheNearestParentThatSetsThem()
        {
            var root = new Connection { ConnectionType = ConnectionType.Group, Name = "Root", Group = "Root" };
            SetVpn(root, "root-vpn", "root-user", "root-pw");
            root.VPN.CloseMode = VPNCloseMode.AfterSynchronization;
            var middle = new Connection { ConnectionType = ConnectionType.Group, Name = "Middle", Group = "Root\\Middle" };
            // The middle folder sets only the Inherited mode, so it supplies no settings of its
            // own.
            middle.VPN.Mode = VPNMode.Inherited;
            var branch = new Connection { ConnectionType = ConnectionType.Group, Name = "Branch", Group = "Root\\Branch" };
            SetVpn(branch, "branch-vpn", "branch-user", "branch-pw");
            foreach (var group in new[] { root, middle, branch })
            {
                ConnectionManager.SaveConnection(null, group);
            }

            var underMiddle = new Connection { ConnectionType = ConnectionType.RDPConfigured, Group = "Root\\Middle" };
            underMiddle.VPN.Mode = VPNMode.Inherited;
            // An entry under the middle folder skips past it to the root. It gets the root's
            // Exclusive mode, then the root's name, user and AfterSynchronization close mode.
            Assert.Equal(VPNMode.Exclusive, VPNManager.GetInheritedVPNMode(underMiddle));
            VPNManager.ApplyInheritedVPN(underMiddle);
            Assert.Equal(("root-vpn", "root-user", VPNCloseMode.AfterSynchronization), (underMiddle.VPN.VPNName, underMiddle.VPN.UserName, underMiddle.VPN.CloseMode));

            var underBranch = new Connection { ConnectionType = ConnectionType.RDPConfigured, Group = "Root\\Branch" };
            underBranch.VPN.Mode = VPNMode.Exclusive;
            // This entry keeps its own Exclusive mode but inherits the application from the
            // nearest folder that sets one, which is the branch.
            underBranch.VPN.Application = VPNApplication.Inherited;
            underBranch.VPN.VPNGroupName = "mine";
            var credential = new Connection { ConnectionType = ConnectionType.Credential, Name = "VPN login", HostUserName = "cred-user" };
            ConnectionManager.SaveConnection(null, credential);
            // The credential entry is referenced by its ID string. The assertion below shows its
            // HostUserName, "cred-user", is used as the VPN user instead of the branch's user.
            underBranch.VPN.VPNCredentialConnectionID = credential.ID.ToString();
            VPNManager.ApplyInheritedVPN(underBranch);
            // The VPN name comes from the branch, and the entry keeps its own group name "mine".
            // The branch sets no close mode, and Auto is expected.
            Assert.Equal(("branch-vpn", "cred-user", "mine", VPNCloseMode.Auto), (underBranch.VPN.VPNName, underBranch.VPN.UserName, underBranch.VPN.VPNGroupName, underBranch.VPN.CloseMode));
        }

        [Fact]
        public void ManualSynchronizeIsRefusedOnANonEnterpriseSource()
        {
            var synchronizer = Ec2Synchronizer("Refused");
            // This goes through the manual entry point, which for this data source shows an alert
            // with the unsupported-feature message instead of synchronizing. It creates no entry
            // whose CreationSource is the synchronizer's ID.
            SyncTypeManager.Synchronize(synchronizer);
            Assert.Equal(Daldevel.RemoteDesktopManager.Properties.MsgResources.ThisFeatureIsNotSupportedByTheCurrentDataSource, global::Android.App.AlertDialog.Shown[^1].Message);
            Assert.DoesNotContain(EngineCurrencyManager.DataSourceEngine.Connections, c => c.CreationSource == synchronizer.ID.ToString());
        }

        [Fact]
        public void Ec2HostListBecomesEntriesAddedUpdatedMovedExpiredAndDeleted()
        {
            var synchronizer = Ec2Synchronizer("Cloud");
            var source = synchronizer.ID.ToString();
            // The account's key, secret and region match those of the synchronizer. Of the three
            // instances, i-2 has no name, and i-3 is terminated.
            EC2HostListService.SetAccount("AKIA1", "secret", "eu-west-1",
                new EC2Instance { InstanceId = "i-1", Name = "web", PublicDnsName = "web.example" },
                new EC2Instance { InstanceId = "i-2", PublicDnsName = "db.example" },
                new EC2Instance { InstanceId = "i-3", Name = "gone", State = "terminated" });
            Synchronize(synchronizer);
            var made = Owned(source);
            // The unnamed instance is named by its instance ID, and the terminated one gets no
            // entry. Both entries are placed in the synchronizer's group, "Cloud".
            Assert.Equal(new[] { "i-2", "web" }, made.Select(c => c.Name).OrderBy(n => n));
            Assert.All(made, c => Assert.Equal("Cloud", c.Group));

            EC2HostListService.SetAccount("AKIA1", "secret", "eu-west-1", new EC2Instance { InstanceId = "i-1", Name = "web", PublicDnsName = "web2.example" });
            synchronizer.Sync.EntryMismatchDestinationGroup = "Retired";
            // Only i-1 remains in the account, so its entry is updated to the new DNS name. With a
            // mismatch destination set, i-2's entry is moved under "Retired", giving
            // "Retired\Cloud", and its CreationSource is cleared, so it no longer belongs to the
            // synchronizer.
            Synchronize(synchronizer);
            Assert.Equal("web2.example", Owned(source).Single().Host);
            var moved = EngineCurrencyManager.DataSourceEngine.Connections.Single(c => c.Name == "i-2");
            Assert.Equal(("Retired\\Cloud", string.Empty), (moved.Group, moved.CreationSource));

            EC2HostListService.SetAccount("AKIA1", "secret", "eu-west-1");
            synchronizer.Sync.EntryMismatchDestinationGroup = string.Empty;
            synchronizer.Sync.EntryMismatchExpirationMessage = "Instance gone";
            // With no destination group but an expiration message, the missing entry is kept. It
            // is marked with the expected status value and the message, and it is released from
            // the synchronizer.
            Synchronize(synchronizer);
            var expired = EngineCurrencyManager.DataSourceEngine.Connections.Single(c => c.Name == "web");
            Assert.Equal(("{7B926104-9C7E-4c91-BDAC-DFCCC36B8D70}", "Instance gone", string.Empty), (expired.Status, expired.StatusMessage, expired.CreationSource));

            EC2HostListService.SetAccount("AKIA1", "secret", "eu-west-1", new EC2Instance { InstanceId = "i-9", Name = "temp", PublicDnsName = "t.example" });
            synchronizer.Sync.EntryMismatchExpirationMessage = string.Empty;
            Synchronize(synchronizer);
            EC2HostListService.SetAccount("AKIA1", "secret", "eu-west-1");
            // With neither a destination group nor a message, an entry whose instance has
            // disappeared is deleted outright.
            Synchronize(synchronizer);
            Assert.Empty(Owned(source));
            Assert.DoesNotContain(EngineCurrencyManager.DataSourceEngine.Connections, c => c.Name == "temp");

            // A wrong secret makes the account lookup fail, and ProcessResult then returns null
            // instead of a processed result.
            synchronizer.HostPassword = "wrong";
            var refused = new SyncConnectionResult(1, ConnectionManager.DataSourceID, RepositoryManager.RepositoryID);
            SyncTypeManager.Find(synchronizer).Sync(refused, synchronizer);
            Assert.Null(SyncTypeManager.ProcessResult(EngineCurrencyManager.DataSourceEngine, refused));
        }

        private static void SetVpn(Connection connection, string name, string userName, string password)
        {
            // Exclusive mode with a Custom application is the setting that
            // VPNManager.SupportCredentials accepts.
            connection.VPN.Mode = VPNMode.Exclusive;
            connection.VPN.Application = VPNApplication.Custom;
            connection.VPN.VPNName = name;
            connection.VPN.UserName = userName;
            connection.VPN.Password = password;
        }

        private static Connection InheritingEntry(string name)
        {
            // Placed in the "Office" group, so its inherited VPN comes from the "Office" folder
            // that the OpenVPN test saves.
            var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = name, Group = "Office" };
            entry.VPN.Mode = VPNMode.Inherited;
            return entry;
        }

        private static Connection Ec2Synchronizer(string group)
        {
            // The synchronizer's region, access key and secret are those passed to
            // EC2HostListService.SetAccount in the EC2 test. The group given here becomes the
            // group of the entries it creates.
            var synchronizer = new Connection { ConnectionType = ConnectionType.Sync, Name = group + " EC2", Group = group, Host = "eu-west-1", HostUserName = "AKIA1" };
            synchronizer.HostPassword = "secret";
            synchronizer.Sync.SyncType = SyncConnectionType.EC2;
            synchronizer.Sync.IsSilent = true;
            // Saved so that the engine holds the synchronizer. Its ID string later marks the
            // entries it creates through CreationSource.
            ConnectionManager.SaveConnection(null, synchronizer);
            return synchronizer;
        }

        private static void Synchronize(Connection synchronizer)
        {
            // Runs the EC2 descriptor's Sync directly into a new result, instead of going through
            // the manual entry point. ProcessResult then applies the result to the current engine,
            // and a null return fails the test.
            var result = new SyncConnectionResult(1, ConnectionManager.DataSourceID, RepositoryManager.RepositoryID);
            SyncTypeManager.Find(synchronizer).Sync(result, synchronizer);
            Assert.NotNull(SyncTypeManager.ProcessResult(EngineCurrencyManager.DataSourceEngine, result));
        }

        private static Connection[] Owned(string source)
        {
            // Lists only the entries the synchronizer still owns. Entries that were moved or
            // expired have their CreationSource cleared, so they drop out of this list.
            return EngineCurrencyManager.DataSourceEngine.Connections.Where(c => c.CreationSource == source).ToArray();
        }
    }
}
