using Android.App;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.CsvFormat;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Daldevel.Cryptography;
using RemoteDesktopManager.Business.Shared.Managers;
using Xunit;

namespace Daldevel.Tests
{
    [Collection("Program")]
    public class TemplateImportExportTests
    {
        private readonly ILockService locks = ServiceContainer.Resolve<ILockService>();

        private readonly string folder = Directory.CreateDirectory(Path.Combine(TestHost.Context.FilesDir.AbsolutePath, "iex-" + Guid.NewGuid().ToString("N"))).FullName;

        private static ConnectionEngine Engine => EngineCurrencyManager.DataSourceEngine;

        private static Connection Saved(string name, string group, string host = "h.example", string password = "Pw-1")
        {
            var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = name, Group = group, Host = host };
            ConnectionTypeManager.SetHostPassword(entry, password);
            ConnectionManager.SaveConnection(null, entry);
            return entry;
        }

        private static Connection[] InVault(string name) => Engine.Connections.Where(c => c.Name == name).ToArray();

        private static void Remove(string name) => InVault(name).ToList().ForEach(c => ConnectionManager.DeleteConnection(ConnectionManager.DataSource, c));

        public TemplateImportExportTests(ProgramFixture program)
        {
            TestHost.EnsureLocalDataSource();

            AlertDialog.Answers.Clear();
            AlertDialog.Shown.Clear();
        }

        [Fact]
        public void LocalTemplateIsSavedListedAndCreatesAnEntryAndMandatoryPropertiesAreChecked()
        {
            Assert.True(TemplateManager.IsLocalTemplateSupported);
            var template = new Connection { ConnectionType = ConnectionType.RDPConfigured, LocalTemplate = true, TemplateName = "Tpl-Rdp", Host = "tpl-host", Group = "Servers" };
            TemplateManager.SaveTemplate(template);
            try
            {
                Assert.Contains(TemplateManager.Templates, t => t.TemplateName == "Tpl-Rdp");
                Assert.Same(template, TemplateManager.FindTemplateByName("tpl-rdp"));

                var entry = TemplateManager.CreateFromTemplate(template.IDString);
                Assert.Equal("tpl-host", entry.Host);
                Assert.Equal(ConnectionType.RDPConfigured, entry.ConnectionType);
                Assert.NotEqual(template.ID, entry.ID);
                Assert.Equal(template.IDString, entry.TemplateSourceID);
                Assert.False(entry.LocalTemplate);
                Assert.True(template.LocalTemplate);
                Assert.Null(TemplateManager.CreateFromTemplate(Guid.NewGuid().ToString()));

                var mandatory = new MandatoryPropertyEntity { Property = ConnectionType.RDPConfigured, MinimumLength = 3 };
                Assert.False(TemplateManager.VerifyMandatoryProperty(mandatory, string.Empty));
                Assert.False(TemplateManager.VerifyMandatoryProperty(mandatory, "ab"));
                Assert.True(TemplateManager.VerifyMandatoryProperty(mandatory, "abcd"));
                Assert.Equal(2, AlertDialog.Shown.Count);
            }
            finally
            {
                TemplateManager.RemoveLocalTemplate(template);
            }

            Assert.DoesNotContain(TemplateManager.Templates, t => t.TemplateName == "Tpl-Rdp");
        }

        [Fact]
        public void DefaultTypeTemplateIsWrittenAsRdtAndAppliedToANewEntryOfItsType()
        {
            var typeId = ConnectionTypeManager.GetTypeID(ConnectionType.RDPConfigured, null);
            TemplateManager.ResetDefaultTypeTemplate(typeId);
            AlertDialog.Answers.Enqueue((UIResources.butOk, null));
            Assert.True(TemplateManager.EditDefaultTypeTemplate(typeId, null));
            try
            {
                Assert.True(TemplateManager.HasDefaultTypeTemplate(typeId, null));
                Assert.True(File.Exists(Path.Combine(FileManager.DefaultTypeTemplateDirectory, typeId + ".rdt")));

                var entry = TemplateManager.CreateDefaultTypeTemplate(ConnectionType.RDPConfigured, null, false, "Team", null);
                Assert.NotNull(entry);
                Assert.Equal(ConnectionType.RDPConfigured, entry.ConnectionType);
                Assert.Equal("Team", entry.Group);
            }
            finally
            {
                TemplateManager.ResetDefaultTypeTemplate(typeId);
            }

            Assert.False(TemplateManager.HasDefaultTypeTemplate(typeId, null));
        }

        [Fact]
        public void PersonalCredentialsPrivateKeyAndPrivilegedAccountAreKeptEncryptedAndReadBack()
        {
            var engine = EngineCurrencyManager.DataSourceEngine;
            var credentials = ConnectionManager.CreateConnectionInstance(ConnectionType.Credentials);
            credentials.Credentials.CredentialType = CredentialResolverConnectionType.UsernamePassDomain;
            credentials.Credentials.UserName = "me-user";
            credentials.Credentials.Password = "Me-Secret-1";
            TemplateManager.SaveMyPersonalCredentialTypeTemplate(credentials, engine);
            TemplateManager.SaveMyPrivilegedAccountTypeTemplate(credentials, engine);
            TemplateManager.SaveMyPersonalPrivateKeyTypeTemplate(credentials, engine);
            try
            {
                var file = Path.Combine(FileManager.LocalApplicationDirectory, "Credentials.rdt");
                Assert.DoesNotContain("Me-Secret-1", File.ReadAllText(file));

                var read = TemplateManager.CreateMyPersonalCredentials();
                Assert.Equal("me-user", read.Credentials.UserName);
                Assert.Equal("Me-Secret-1", read.Credentials.Password);
                Assert.Equal("me-user", TemplateManager.CreateMyPrivilegedAccount().Credentials.UserName);
                Assert.Equal("me-user", TemplateManager.CreateMyPersonalPrivateKey().Credentials.UserName);

                // Edited through the editor and saved again.
                AlertDialog.Answers.Enqueue((UIResources.butOk, null));
                Assert.True(TemplateManager.EditMyPersonalCredentials(engine));
                Assert.Equal("me-user", TemplateManager.CreateMyPersonalCredentials().Credentials.UserName);

                // Setting an application password re-keys the files; they open with that key only.
                var plain = File.ReadAllText(file);
                OptionManager.Options.ApplicationPasswordEncrypt = true;
                locks.SaveApplicationLogon("Tpl-Pass1");
                Assert.NotEqual(plain, File.ReadAllText(file));
                Assert.Equal("Me-Secret-1", TemplateManager.CreateMyPersonalCredentials().Credentials.Password);
                Assert.Equal("me-user", TemplateManager.CreateMyPrivilegedAccount().Credentials.UserName);
                var (key, localKey) = (UnsafeAdvancedEncryptionManager.Masterkey, LocalEncryptionManager.Key);
                (UnsafeAdvancedEncryptionManager.Masterkey, LocalEncryptionManager.Key) = (new byte[key.Length], new byte[localKey.Length]);
                Assert.Null(TemplateManager.CreateMyPersonalPrivateKey(true));
                Assert.Null(TemplateManager.CreateMyPersonalCredentials(true));
                (UnsafeAdvancedEncryptionManager.Masterkey, LocalEncryptionManager.Key) = (key, localKey);
                locks.ClearApplicationLogon();
                Assert.Equal("Me-Secret-1", TemplateManager.CreateMyPersonalCredentials().Credentials.Password);
                OptionManager.Options.ApplicationPasswordEncrypt = true;
                locks.SaveApplicationLogon("Tpl-Pass1");
                Assert.Equal("Me-Secret-1", TemplateManager.CreateMyPersonalCredentials().Credentials.Password);
            }
            finally
            {
                if (OptionManager.Options.ApplicationPasswordEncrypt)
                    locks.ClearApplicationLogon();
                TemplateManager.ResetMyPersonalCredentialTypeTemplate();
                TemplateManager.ResetMyPrivilegedAccountTemplate();
                TemplateManager.ResetMyPersonalPrivateKeyTemplate();
            }

            Assert.False(TemplateManager.HasMyPersonalCredentialTypeTemplate());
        }

        [Fact]
        public void RdmIsExportedAndImportedPlainWithAPasswordAndWithTheMasterKey()
        {
            var entry = Saved("rdm-1", "RdmSrc", "rdm-host", "Rdm-Secret");
            try
            {
                var plain = Path.Combine(folder, "plain.rdm");
                ImportExportManager.ExportToRDMFile(plain, new[] { entry }, new ConnectionExportSettings { IncludeCredentials = true }, false);
                Assert.DoesNotContain("Rdm-Secret", File.ReadAllText(plain));

                // The ID is already in the vault: the options say whether to copy or skip it.
                var result = ImportExportManager.ImportFromRDMFile("Imported", plain, new ImportParameter { DuplicationAction = DuplicateAction.PasteGenerateNewIDAll });
                Assert.Equal(1, result.AddCount);
                var copy = InVault("rdm-1").Single(c => c.ID != entry.ID);
                Assert.Equal(@"Imported\RdmSrc", copy.Group);
                Assert.Equal("rdm-host", copy.Host);
                Assert.Equal("Rdm-Secret", ConnectionTypeManager.GetHostPassword(copy));
                result = ImportExportManager.ImportFromRDMFile(null, plain, new ImportParameter { DuplicationAction = DuplicateAction.PasteSkipAll });
                Assert.Equal((0, 1), (result.AddCount, result.IgnoreCount));
                AlertDialog.Answers.Enqueue((LocalizationManager.GetEnumText(DuplicateAction.Skip), null));
                Assert.Equal(1, ImportExportManager.ImportFromRDMFile(null, plain).IgnoreCount);
                Assert.Null(ImportExportManager.ImportFromRDMFile(null, plain));
                Assert.Equal(2, InVault("rdm-1").Length);

                var withPassword = Path.Combine(folder, "password.rdm");
                ImportExportManager.ExportToRDMFile(withPassword, new[] { entry }, new ConnectionExportSettings { MasterKey = "Exp-Pass1".ToSecureString() }, false);
                Assert.DoesNotContain("rdm-host", File.ReadAllText(withPassword));
                Assert.Equal("rdm-host", ImportExportManager.DeserializeRDMFile(withPassword, "Exp-Pass1").Connections.Single().Host);
                Assert.Null(ImportExportManager.DeserializeRDMFile(withPassword, "Wrong-Pass"));
                Assert.Contains(AlertDialog.Shown, d => d.Message?.StartsWith(MsgResources.TheEnteredMasterkeyIsInvalid) == true);
                AlertDialog.Answers.Enqueue((UIResources.butOk, "Exp-Pass1"));
                Assert.Equal("rdm-host", ImportExportManager.ReadConnectionsFromRDMFile(withPassword).Single().Host);

                var masterKey = LocalEncryptionManager.Key.EncodeToBase64String();
                var withKey = Path.Combine(folder, "key.rdm");
                ImportExportManager.ExportToRDMFile(withKey, new[] { entry }, new ConnectionExportSettings { MasterKey = masterKey.ToSecureString(), Version = RDMExportVersion.V1 }, false);
                Assert.Equal("rdm-host", ImportExportManager.ReadConnectionsFromRDMFile(withKey, masterKey).Single().Host);

                // A related gateway credential leaves without its secret when credentials are not included.
                var cred = Saved("rdm-cred", "RdmSrc", "cred-host", "Cred-Pw1");
                var linked = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "rdm-linked" };
                linked.RDP.GatewayCredentialConnectionID = cred.ID.ToString();
                ConnectionManager.SaveConnection(null, linked);
                var related = Path.Combine(folder, "related.rdm");
                ImportExportManager.ExportToRDMFile(related, new[] { linked }, new ConnectionExportSettings { IncludeRelated = true }, false);
                Assert.Empty(ConnectionTypeManager.GetHostPassword(ImportExportManager.ReadConnectionsFromRDMFile(related).Single(c => c.Name == "rdm-cred")));
            }
            finally
            {
                Remove("rdm-1");
                Remove("rdm-cred");
                Remove("rdm-linked");
            }
        }

        [Fact]
        public void RdpIsWrittenAndReadBackByBothParsersWithScreenGatewayAndRedirections()
        {
            var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "rdp-1", Url = "rdp.example:3390", ScreenSize = ScreenSize.Custom, UsesPrinters = true, UsesClipboard = false };
            entry.RDP.CustomWidth = 1024;
            entry.RDP.CustomHeight = 768;
            entry.RDP.GatewayHostname = "gw.example";
            entry.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.Always;
            entry.RDP.AudioQualityMode = RDPAudioQualityMode.High;
            var file = Path.Combine(folder, "srv.rdp");
            ImportExportManager.ExportToRDPFile(entry, file, OpenConnectionMode.Normal);
            var text = File.ReadAllText(file);
            Assert.Equal(text, ImportExportManager.WriteToRDP(entry, OpenConnectionMode.Normal));

            var fromFile = new Connection();
            Assert.True(ImportExportManager.ImportFromRDPFile(fromFile, file));
            var fromBytes = new Connection();
            Assert.True(ImportExportManager.ImportFromRDPBytes(fromBytes, System.Text.Encoding.UTF8.GetBytes(text)));
            var fromAzure = new Connection();
            Assert.True(ImportExportManager.ImportFromRDPStringAzure(fromAzure, text));
            foreach (var read in new[] { fromFile, fromBytes, fromAzure, ImportExportManager.BuildRDPConnection(text, false) })
            {
                Assert.Equal(("rdp.example:3390", ScreenSize.Size1024x768), (read.Url, read.ScreenSize));
                Assert.Equal(("gw.example", RDPGatewayUsageMethod.Always), (read.RDP.GatewayHostname, read.RDP.GatewayUsageMethod));
                Assert.Equal((true, false, RDPAudioQualityMode.High), (read.UsesPrinters, read.UsesClipboard, read.RDP.AudioQualityMode));
            }

            Assert.Equal("srv", fromFile.Name.Replace(".rdp", string.Empty));
            Assert.False(ImportExportManager.ImportFromRDPFile(new Connection(), Path.Combine(folder, "missing.rdp")));

            // A list export keeps the file that is there and writes beside it.
            ImportExportManager.ExportToRDPFile(new[] { entry }, new List<string> { file }, OpenConnectionMode.Normal);
            Assert.True(File.Exists(Path.Combine(folder, "srv (1).rdp")));
        }

        [Fact]
        public void CsvIsImportedIntoTheVaultAndEntriesLeaveAsCsvHtmlAndXmlInPasswordZips()
        {
            var csv = Path.Combine(folder, "in.csv");
            File.WriteAllText(csv, "ConnectionType,Name,Group,Host,Password\nRDPConfigured,csv-1,Csv,csv-host,Csv-Secret\n");
            ImportExportManager.ImportFromCsv(csv, "Dest");
            var entry = InVault("csv-1").Single();
            try
            {
                Assert.Equal((@"Dest\Csv", "csv-host", "Csv-Secret"), (entry.Group, entry.Host, ConnectionTypeManager.GetHostPassword(entry)));
                File.WriteAllText(csv, "Nothing\n");
                ImportExportManager.ImportFromCsv(csv, null);
                Assert.Contains(AlertDialog.Shown, d => d.Message == string.Format(MsgResources.TheFileXisEmptyOrInvalid, "in.csv"));

                var hosts = Path.Combine(folder, "hosts.csv");
                ImportExportManager.ExportToCsvFile(hosts, new[] { entry }, true);
                Assert.Equal("csv-host", Csv.Parse(File.ReadAllText(hosts))[1][0]);

                foreach (var (name, export) in new (string, Action<string, string>)[]
                {
                    ("full.zip", (f, p) => ImportExportManager.ExportConnectionToCsvFile(new[] { entry }, f, p)),
                    ("entries.zip", (f, p) => ImportExportManager.ExportConnectionToXmlFile(new[] { entry }, f, p)),
                    ("page.zip", (f, p) => ImportExportManager.ExportConnectionToHtmlZipFile(new[] { entry }, f, p)),
                    ("page.html", (f, p) => ImportExportManager.ExportConnectionToHtmlFile(new[] { entry }, f, p)),
                })
                {
                    var file = Path.Combine(folder, name);
                    export(file, string.Empty);
                    Assert.False(File.Exists(file));
                    export(file, "Zip-Pass1");
                    var bytes = File.ReadAllBytes(file);
                    Assert.DoesNotContain("Csv-Secret", System.Text.Encoding.UTF8.GetString(bytes));
                    // The page shows the entry and keeps only its secrets behind the password.
                    Assert.Equal(name.EndsWith(".html"), System.Text.Encoding.UTF8.GetString(bytes).Contains("csv-host"));
                    if (name.EndsWith(".zip"))
                        Assert.StartsWith(Path.GetFileNameWithoutExtension(name) + ".", new System.IO.Compression.ZipArchive(new MemoryStream(bytes)).Entries.Single().FullName);
                }

                Assert.Equal(5, File.ReadAllLines(FileManager.ConnectionLogFileName).Count(l => l.Contains(entry.ID.ToString()) && l.Contains("Exported")));
            }
            finally
            {
                Remove("csv-1");
            }
        }


        [Fact]
        public void EntriesAndDataSourceDefinitionsRoundTripThroughStringsAndFiles()
        {
            var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "str-1", Host = "str-host" };
            Assert.Equal("str-host", ImportExportManager.ReadConnectionFromString(ImportExportManager.WriteConnectionToString(entry)).Host);
            var text = ImportExportManager.WriteConnectionsToString(new[] { entry });
            Assert.Equal(entry.ID, ImportExportManager.ReadConnectionsFromString(text).Single().ID);
            Assert.Null(ImportExportManager.ReadConnectionsFromString(string.Empty));

            // Pasted text: a bare entry list or a whole export.
            try
            {
                Assert.Equal(1, ImportExportManager.ImportFromRDMString("Pasted", text).AddCount);
                Assert.Equal("Pasted", InVault("str-1").Single().Group);
                var export = ImportExportManager.ExportToRDMString(new[] { entry }, new ConnectionExportSettings(), false);
                Assert.Equal(1, ImportExportManager.ImportFromRDMString(null, export, new ImportParameter { DuplicationAction = DuplicateAction.PasteSkipAll }).IgnoreCount);
            }
            finally
            {
                Remove("str-1");
            }

            var first = new XmlConnectionDataSource { ID = Guid.NewGuid(), Name = "Def-1", FileName = "/data/one.xml", VersionStamp = "stamp" };
            var second = new XmlConnectionDataSource { ID = Guid.NewGuid(), Name = "Def-2", FileName = "/data/two.xml" };
            var read = Assert.IsType<XmlConnectionDataSource>(ImportExportManager.ImportDataSourceFromSerializedString(ImportExportManager.ExportDataSourceToString(first)).Single());
            Assert.Equal((first.ID, "/data/one.xml", string.Empty), (read.ID, read.FileName, first.VersionStamp));
            Assert.Equal(new[] { "Def-1", "Def-2" }, ImportExportManager.ImportDataSourceFromSerializedString(ImportExportManager.ExportArrayDataSourceToString(new BaseConnectionDataSource[] { first, second })).Select(d => d.Name));
            Assert.Null(ImportExportManager.ImportDataSourceFromSerializedString("<nonsense/>"));

            var file = Path.Combine(folder, "sources.xml");
            Assert.Throws<FileNotFoundException>(() => ImportExportManager.ExportDataSource(file, first));
            File.WriteAllText(file, string.Empty);
            Assert.True(ImportExportManager.ExportDataSource(file, second));
            Assert.Equal("Def-2", ImportExportManager.ImportDataSource(file).Single().Name);
        }

        [Fact]
        public void VncAndRdpFilesAreLinkedAndRdmFilesImported()
        {
            var rdp = Path.Combine(folder, "linked.rdp");
            ImportExportManager.ExportToRDPFile(new Connection { ConnectionType = ConnectionType.RDPConfigured, Url = "link.example" }, rdp, OpenConnectionMode.Normal);
            var vnc = Path.Combine(folder, "linked.vnc");
            File.WriteAllText(vnc, "[connection]\nhost=vnc.example\n");
            var rdm = Path.Combine(folder, "linked-in.rdm");
            ImportExportManager.ExportToRDMFile(rdm, new[] { new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "linked-in", Host = "in.example" } }, new ConnectionExportSettings(), false);
            try
            {
                // Asked once: "link" for the .rdp file.
                AlertDialog.Answers.Enqueue((MsgResources.LinkToRDPfile, null));
                Assert.True(ImportExportManager.ImportOrLinkFiles(new[] { rdp, vnc, rdm }, "Links"));
                var linkedRdp = InVault("linked").Single(c => c.ConnectionType == ConnectionType.RDPConfigured);
                Assert.Equal((rdp, (int)RDPMode.Files, "Links"), (linkedRdp.RDPFileName, linkedRdp.SubMode, linkedRdp.Group));
                Assert.Equal(vnc, InVault("linked").Single(c => c.ConnectionType == ConnectionType.VNC).VNC.ConfigFileName);
                Assert.Equal(@"Links", InVault("linked-in").Single().Group);

                // Imported rather than linked: the .rdp content is read.
                Assert.True(ImportExportManager.ImportOrLinkFiles(new[] { rdp }, null, false));
                Assert.Contains(InVault("linked"), c => c.Url == "link.example");
                Assert.False(ImportExportManager.ImportOrLinkFiles(new[] { rdp }, null));
            }
            finally
            {
                Remove("linked");
                Remove("linked-in");
            }
        }


        [Fact]
        public void RdxCarriesTwoVaultsUnderAPassword()
        {
            var settings = new ConnectionExportSettings { IncludeCredentials = true };
            var vaults = new[]
            {
                ImportExportManager.ConvertToRDMVaultExport(new RepositoryEntity { ID = Guid.NewGuid(), Name = "Vault-A" }, new[] { new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "rdx-a" } }, settings, Engine, false),
                ImportExportManager.ConvertToRDMVaultExport(new RepositoryEntity { ID = Guid.NewGuid(), Name = "Vault-B" }, new[] { new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "rdx-b" } }, settings, Engine, false),
            };
            var file = Path.Combine(folder, "two.rdx");
            File.WriteAllText(file, ImportExportManager.ProtectRDMVaultExports("Rdx-Pass1".ToSecureString(), vaults));
            Assert.DoesNotContain("Vault-A", File.ReadAllText(file));

            var read = ImportExportManager.GetRDMVaultExportsFromFile(file, "Rdx-Pass1");
            Assert.Equal(new[] { "Vault-A", "Vault-B" }, read.Select(v => v.VaultName));
            Assert.Equal(new[] { "rdx-a", "rdx-b" }, read.Select(v => v.RDMExport.Connections.Single().Name));
            Assert.All(read, v => Assert.Equal("two.rdx", v.RDMExport.Connections.Single().ImportSource));
            Assert.Empty(ImportExportManager.GetRDMVaultExportsFromFile(file, "Wrong-Pass"));
            Assert.Empty(ImportExportManager.GetRDMVaultExportsFromFile(Path.Combine(folder, "missing.rdx")));
        }

        [Fact]
        public void SessionListImportCreatesFoldersHandlesDuplicatesAndProtectsClearTextSecrets()
        {
            var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "menu-1", Group = @"Menu\Deep", Host = "menu-host" };
            try
            {
                Assert.True(SessionMenuManager.SelectImportSessionList(Engine, new RDMImport { Connections = new[] { entry } }));
                Assert.NotNull(Engine.FindConnectionGroup("Menu", true));
                Assert.NotNull(Engine.FindConnectionGroup(@"Menu\Deep", true));
                Assert.Equal("menu-host", InVault("menu-1").Single().Host);

                // The same entry again: cancelled, then copied under a new ID.
                var again = entry.Clone(false, true);
                again.ID = entry.ID;
                Assert.False(SessionMenuManager.SelectImportSessionList(Engine, new RDMImport { Connections = new[] { again } }));
                Assert.Null(UIManager.WaitProgressMessage);
                AlertDialog.Answers.Enqueue((LocalizationManager.GetEnumText(DuplicateAction.Duplicate), null));
                Assert.True(SessionMenuManager.SelectImportSessionList(Engine, new RDMImport { Connections = new[] { again } }));
                Assert.Equal(2, InVault("menu-1").Length);
                var note = new Connection { ConnectionType = ConnectionType.DataEntry, Name = "menu-note" };
                note.DataEntry.ConnectionTypes.Add(new DataEntryConnectionTypeInfo(DataEntryConnectionType.SecureNote, string.Empty));
                note.DataEntry.ClearTextSecureNote = "the note";
                Assert.True(SessionMenuManager.SelectImportSessionList(Engine, new RDMImport { Connections = new[] { note } }));
                Assert.Equal((string.Empty, "the note"), (InVault("menu-note").Single().DataEntry.ClearTextSecureNote, InVault("menu-note").Single().DataEntry.SecureNote));

                // Clear-text secrets of an imported entry are kept in their protected fields only.
                var clear = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "menu-clear", ClearTextPassword = "Clear-Pass1" };
                Assert.Equal(1, ImportExportManager.ImportFromRDMString(null, ImportExportManager.WriteConnectionsToString(new[] { clear })).AddCount);
                var saved = InVault("menu-clear").Single();
                Assert.Equal((string.Empty, "Clear-Pass1"), (saved.ClearTextPassword, ConnectionTypeManager.GetHostPassword(saved)));
                var shell = new Connection { ConnectionType = ConnectionType.SSHShell, Name = "menu-key", ClearTextPrivateKeyData = "-----BEGIN PRIVATE KEY-----\\r\\nAA\\r\\n-----END PRIVATE KEY-----" };
                Assert.Equal(1, ImportExportManager.ImportFromRDMString(null, ImportExportManager.WriteConnectionsToString(new[] { shell })).AddCount);
                Assert.StartsWith("-----BEGIN PRIVATE KEY-----", ConnectionTypeManager.GetPrivateKey(InVault("menu-key").Single()).Data);
            }
            finally
            {
                Remove("menu-1");
                Remove("menu-clear");
                Remove("menu-key");
                Remove("menu-note");
                Remove("Deep");
                Remove("Menu");
            }
        }


        private sealed class CsvLikeImporter : global::RemoteDesktopManager.AddOn.ISessionImportAddOn
        {
            public Guid AddOnID { get; init; }

            public string Name => "Importer";
        }

        [Fact]
        public void AddOnImportersAreRegisteredOnlyWithAnID()
        {
            var importer = new CsvLikeImporter { AddOnID = Guid.NewGuid() };
            ImportExportManager.RegisterAddOn(new CsvLikeImporter(), true);
            ImportExportManager.RegisterAddOn(null, true);
            ImportExportManager.RegisterAddOn(importer, true);
            Assert.Same(importer, Assert.Single(ImportExportManager.ImportAddOns, a => a is CsvLikeImporter));
        }


        [Fact]
        public void AServerSourceIsEnterpriseAndKeepsLocalTemplatesWhateverItsSettings()
        {
            using var server = new Daldevel.Servers.RdmsServer();
            server.AddUser("bob", "Bob-Pass1");
            var local = ConnectionManager.DataSource.ID;
            var source = new RDMSConnectionDataSource { ID = Guid.NewGuid(), Name = "Server", Host = server.Address, UserName = "bob", Password = "Bob-Pass1" };
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Append(source).ToArray();
            try
            {
                DataSourceManager.SelectDataSource(source.ID);
                Assert.True(DataSourceManager.IsEnterpriseDataSource());
                // The server type keeps local templates whatever its settings say.
                Engine.DataSourceSettings.AllowLocalTemplates = false;
                Assert.True(TemplateManager.IsLocalTemplateSupported);
            }
            finally
            {
                DataSourceManager.SelectDataSource(local);
                OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Where(d => d.ID != source.ID).ToArray();
            }

            Assert.Equal(local, ConnectionManager.DataSource.ID);
        }
    }
}
