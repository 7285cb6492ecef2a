using Android.App;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using RemoteDesktopManager.Business.Shared.Managers;
using Xunit;

namespace Daldevel.Tests
{
    [Collection("Program")]
    public class TemplateImportExportTests
    {
        private readonly ILockService locks = ServiceContainer.Resolve<ILockService>();

        private readonly string folder = Directory.CreateTempSubdirectory("daldevel-iex").FullName;

        public TemplateImportExportTests(ProgramFixture program)
        {
            // Entries live in a local XML data source, added as a user would when none is set.
            if (ConnectionManager.DataSource == null)
            {
                var dataSource = new XmlConnectionDataSource
                {
                    ID = Guid.NewGuid(),
                    Name = "Local",
                    FileName = Path.Combine(Directory.CreateTempSubdirectory("daldevel-xml").FullName, "Connections.xml"),
                };
                OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Append(dataSource).ToArray();
                DataSourceManager.SelectDataSource(dataSource.ID);
            }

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
    }
}
