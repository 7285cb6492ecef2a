using System.Net;
using System.Security.Cryptography;
using Android.App;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Servers;
using Daldevel.Utils;
using Xunit;
using LastPass = PasswordManagerAccess.LastPass;
using OnePassword = PasswordManagerAccess.OnePassword;
using Sticky = PasswordManagerAccess.StickyPassword;
using Zoho = PasswordManagerAccess.ZohoVault;

namespace Daldevel.Tests
{
    [Collection("Program")]
    public class PasswordManagerTests
    {
        public PasswordManagerTests(ProgramFixture program)
        {
        }

        [Fact]
        public void StickyPasswordOpensTheVaultFromItsDatabaseAndRefusesAWrongPassword()
        {
            Sticky.Vault.Register("sticky@test", "pw", new Sticky.Account { Id = 1, Name = "Mail" }, new Sticky.Account { Id = 42, Name = "Bank" });
            var service = ServiceContainer.Resolve<IStickyPasswordService>();

            Assert.True(service.Initialize("sticky@test", "pw"));
            Assert.Equal(new[] { "Mail", "Bank" }, service.GetAccounts().Select(a => a.Name));
            Assert.Equal("Bank", service.GetAccount(42).Name);
            Assert.Null(service.GetAccount(7));

            var vault = service.Vault;
            Assert.False(service.Initialize("sticky@test", "wrong"));
            Assert.Same(vault, service.Vault);
        }

        [Fact]
        public void ZohoVaultKeepsItsSessionObfuscatedUntilCleared()
        {
            Zoho.Vault.Register("zoho@test", "pw", "phrase", new Zoho.Account { Id = "a1", Name = "Router" }, new Zoho.Account { Id = "B2", Name = "Switch" });
            var service = ServiceContainer.Resolve<IZohoVaultService>();
            var stored = OptionManager.OptionSensitive.ZohoVaultSecureStorageList;
            stored.Add("other|x|kept");
            OptionManager.Options.ZohoVaultKeepSessionActive = true;

            Assert.True(service.InitializeVault("zoho@test", "pw", "phrase"));
            Assert.Equal(2, service.GetAccounts().Length);
            Assert.Equal("Switch", service.GetAccount("b2").Name);
            Assert.Null(service.GetAccount("c3"));

            string identifier = "zoho@test".CreateSHAHash();
            string session = new ZohoVaultManager.ZohoVaultSecureStorage(identifier).LoadString("cookies");
            Assert.StartsWith("session=", session);
            string entry = Assert.Single(stored, s => s.StartsWith("cookies|" + identifier + "|"));
            Assert.DoesNotContain(session, entry);

            Assert.True(service.InitializeVault("zoho@test", "pw", "phrase"));
            Assert.Single(stored, s => s.StartsWith("cookies|"));
            Assert.Equal(session, new ZohoVaultManager.ZohoVaultSecureStorage(identifier).LoadString("cookies"));

            ZohoVaultManager.ClearActiveSessions();
            Assert.DoesNotContain(stored, s => s.Contains("cookies"));
            Assert.Contains("other|x|kept", stored);

            AlertDialog.Shown.Clear();
            Assert.False(service.InitializeVault("zoho@test", "pw", "wrong"));
            Assert.Contains(AlertDialog.Shown, d => d.Message == "Invalid username or password.");
        }

        [Fact]
        public void LastPassAndOnePasswordSelectAnEntryForACredential()
        {
            LastPass.Vault.Register("last@test", "pw", new LastPass.Account { Id = "1", Name = "Mail", Path = "Web" }, new LastPass.Account { Id = "2", Name = "Bank", Path = "Money" });
            var lastPass = ServiceContainer.Resolve<ILastPassService>();
            var lastCredential = new CredentialsConnection { UserName = "last@test", Password = "pw" };

            lastPass.Init(lastCredential);
            Assert.True(lastPass.IsInitialized);
            Assert.Equal(2, lastPass.AccountList().Count());
            AlertDialog.Answers.Enqueue(("Bank", null));
            Assert.Equal("2", lastPass.SelectLastPassEntry(lastCredential).Id);
            Assert.True(lastPass.TryGetItem("1", out var mail) && mail.Name == "Mail");

            OnePassword.Client.Register("one@test", "pw", "A3-KEY", new OnePassword.Vault("v1", "Private", new OnePassword.Account { Id = "i1", Name = "GitHub", Username = "me", Password = "gh-secret" }));
            var onePassword = ServiceContainer.Resolve<IOnePasswordService>();
            var oneCredential = new CredentialsConnection { UserName = "one@test", Password = "pw", Domain = "A3-KEY", ConnectionString = "Private" };

            AlertDialog.Answers.Enqueue(("GitHub", null));
            var item = onePassword.SelectOnePasswordEntry(oneCredential);
            Assert.Equal(("me", "gh-secret"), (item.Username, item.Password));
            Assert.Equal("Private", Assert.Single(onePassword.Vaults).Name);
        }

        [Fact]
        public void LastPassAndOnePasswordRefuseWrongCredentialsAndMissingVaults()
        {
            LastPass.Vault.Register("last2@test", "pw", new LastPass.Account { Id = "1", Name = "Mail" });
            var lastPass = ServiceContainer.Resolve<ILastPassService>();

            lastPass.Init(new CredentialsConnection { UserName = "last2@test", Password = "wrong" });
            Assert.False(lastPass.IsInitialized);
            Assert.Empty(lastPass.AccountList());
            Assert.Null(lastPass.SelectLastPassEntry(new CredentialsConnection { UserName = "last2@test", Password = "bad" }));

            OnePassword.Client.Register("one2@test", "pw", "KEY", new OnePassword.Vault("v1", "Private"));
            var onePassword = ServiceContainer.Resolve<IOnePasswordService>();
            Assert.Null(onePassword.GetKeyChain(new CredentialsConnection { UserName = "one2@test", Password = "pw", Domain = "OTHER", ConnectionString = "Private" }));
            Assert.Null(onePassword.GetKeyChain(new CredentialsConnection { UserName = "one2@test", Password = "pw", Domain = "KEY", ConnectionString = "Shared" }));
        }

        [Fact]
        public void TeamPassReturnsAnItemsLoginAndPassword()
        {
            using var server = new TeamPassServer { ApiKey = "key" };
            server.Items["7"] = ("admin", "tp-secret");
            var service = ServiceContainer.Resolve<ITeamPassService>();

            var item = service.GetItem(server.Address, "key", "7");
            Assert.Equal(("admin", "tp-secret"), (item[0, 0], item[0, 1]));

            Assert.ThrowsAny<Exception>(() => service.GetItem(server.Address, "key", "8"));
            Assert.ThrowsAny<Exception>(() => service.GetItem(server.Address, "wrong", "7"));
            server.Failure = HttpStatusCode.InternalServerError;
            Assert.ThrowsAny<Exception>(() => service.GetItem(server.Address, "key", "7"));
        }

        [Fact]
        public void PasswordManagerProFetchesAnAccountsPassword()
        {
            using var server = new PmProServer { AuthToken = "token" };
            server.Accounts.Add(("web01", "root", "other"));
            server.Accounts.Add(("db01", "sa", "pmp-secret"));
            var service = ServiceContainer.Resolve<IPMProService>();
            var credential = new CredentialsConnection { ConnectionString = server.Address, Password = "token", UserName = @"db01\sa" };

            Assert.Equal("pmp-secret", service.GetPassword(credential));
            Assert.Equal("sa", service.GetAccountName(credential));

            PMProManager.SetLocalToken(new PMProToken { Name = "main", Token = "token" });
            credential.Password = "local:Main";
            Assert.Equal("pmp-secret", service.GetPassword(credential));

            credential.Password = "local:none";
            Assert.Throws<InvalidOperationException>(() => service.GetPassword(credential));
            credential.Password = "token";
            credential.UserName = @"db01\missing";
            Assert.Equal("Resource or account not found.", Assert.Throws<InvalidOperationException>(() => service.GetPassword(credential)).Message);
            server.Failure = HttpStatusCode.InternalServerError;
            Assert.Throws<HttpRequestException>(() => service.GetPassword(credential));
        }

        [Fact]
        public void CyberArkAimFetchesAPasswordAndReturnsTheServersErrors()
        {
            using var server = new CyberArkAimServer { AppID = "app" };
            server.Accounts.Add(("Safe1", "Operating System-root", "root", "10.0.0.5", "ca-secret"));
            var service = ServiceContainer.Resolve<ICyberArkAimService>();
            var parameters = new CyberArkAimParameter { Server = server.Address, AppID = "app", Safe = "Safe1", Object = "Operating System-root" };

            var found = service.GetPassword(parameters);
            Assert.True(found.IsSuccess);
            Assert.Equal(("ca-secret", "root"), (found.Password, found.UserName));

            parameters.Object = "missing";
            var missing = service.GetPassword(parameters);
            Assert.False(missing.IsSuccess);
            Assert.Equal("APPAP004E", missing.ErrorCode);

            server.Failure = HttpStatusCode.InternalServerError;
            var failed = service.GetPassword(parameters);
            Assert.False(failed.IsSuccess);
            Assert.NotEmpty(failed.ErrorMessage);
        }

        [Fact]
        public void HuduReadsCompaniesAndPasswordsPageByPage()
        {
            using var server = new HuduServer { ApiKey = "key" };
            server.Companies.AddRange(Enumerable.Range(1, 150).Select(i => (i, "Company " + i)));
            server.Passwords.AddRange(Enumerable.Range(1, 230).Select(i => (i, i % 2 + 1, "Login " + i, "user" + i, "pw" + i)));
            var service = ServiceContainer.Resolve<IHuduService>();

            var companies = service.GetCompanies(server.Address, "key", null, 1);
            Assert.Equal(150, companies.Count);
            Assert.Equal("Company 150", companies[149].Name);
            Assert.Equal(115, service.GetPasswords(server.Address, "key", "2", 1, null).Count);

            var credential = new HuduCredential { ID = "77" };
            Assert.True(service.GetPassword(server.Address, "key", credential));
            Assert.Equal(("user77", "pw77", "2"), (credential.UserName, credential.Password, credential.CompanyID));

            Assert.False(service.GetPassword(server.Address, "key", new HuduCredential { ID = "999" }));
            Assert.Throws<HttpRequestException>(() => service.GetCompanies(server.Address, "wrong", null, 1));
        }

        [Fact]
        public void OpeningAnEntryTakesItsCredentialsFromItsPasswordManagerKind()
        {
            TestHost.EnsureLocalDataSource();
            LastPass.Vault.Register("open@test", "pw", new LastPass.Account { Id = "5", Name = "Db", Username = "dba", Password = "lp-secret" });
            OnePassword.Client.Register("open1@test", "pw", "KEY", new OnePassword.Vault("v1", "Ops", new OnePassword.Account { Id = "o1", Name = "Router", Username = "admin", Password = "op-secret" }));
            using var aim = new CyberArkAimServer { AppID = "app" };
            aim.Accounts.Add(("Safe1", "root-obj", "root", "10.0.0.5", "ca-secret"));
            using var teamPass = new TeamPassServer { ApiKey = "key" };
            teamPass.Items["7"] = ("tp-user", "tp-secret");
            var types = ServiceContainer.Resolve<IConnectionTypeService>();

            (string, string) Open(CredentialResolverConnectionType kind, CredentialsConnection settings, string item)
            {
                settings.CredentialType = kind;
                var credential = new Connection { ConnectionType = ConnectionType.Credential, Name = kind.ToString(), Credentials = settings };
                ConnectionManager.SaveConnection(null, credential);
                var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "via " + kind, Host = "127.0.0.1", HostUserName = "own", CredentialConnectionID = credential.IDString, CredentialDynamicValue = item };
                ConnectionManager.SaveConnection(null, entry);
                var info = types.GetHostCredentialInfo(ConnectionManager.OpenConnection(entry).Connection, null, CredentialRepositoryDestination.UI);
                return (info.UserName, info.Password);
            }

            var lastPassAccount = new CredentialsConnection { UserName = "open@test", Password = "pw" };
            Assert.Equal(("dba", "lp-secret"), Open(CredentialResolverConnectionType.LastPass, lastPassAccount, "5"));
            AlertDialog.Answers.Enqueue(("Db", null));
            Assert.Equal(("dba", "lp-secret"), Open(CredentialResolverConnectionType.LastPass, lastPassAccount, string.Empty));
            Assert.Equal(("admin", "op-secret"), Open(CredentialResolverConnectionType.One_Password, new CredentialsConnection { UserName = "open1@test", Password = "pw", Domain = "KEY", ConnectionString = "Ops" }, "o1"));
            Assert.Equal(("root", "ca-secret"), Open(CredentialResolverConnectionType.CyberArk_AIM, new CredentialsConnection { ConnectionString = aim.Address, UserName = "app" }, "Safe=Safe1;Object=root-obj"));
            Assert.Equal(("tp-user", "tp-secret"), Open(CredentialResolverConnectionType.Team_Pass, new CredentialsConnection { ConnectionString = teamPass.Address, Password = "key" }, "7"));

            // What the password manager refuses is shown, and the entry keeps its own credentials.
            AlertDialog.Shown.Clear();
            Assert.Equal("own", Open(CredentialResolverConnectionType.CyberArk_AIM, new CredentialsConnection { ConnectionString = aim.Address, UserName = "app" }, "Safe=Safe1;Object=missing").Item1);
            Assert.Equal("own", Open(CredentialResolverConnectionType.Team_Pass, new CredentialsConnection { ConnectionString = teamPass.Address, Password = "wrong" }, "7").Item1);
            Assert.Contains(AlertDialog.Shown, d => d.Message == "Password object matching query was not found.");
            Assert.Equal(2, AlertDialog.Shown.Count);
        }

        [Fact]
        public void PrivateKeysSecurityProvidersAndKeywordsAnswerForAnEntry()
        {
            string keyFile = Path.Combine(Directory.CreateTempSubdirectory("daldevel-key").FullName, "id_rsa");
            File.WriteAllText(keyFile, RSA.Create(2048).ExportPkcs8PrivateKeyPem());
            var entry = new Connection { ConnectionType = ConnectionType.SFTP };
            entry.Ftp.PrivateKeyType = PrivateKeyType.File;
            entry.Ftp.PrivateKeyFileName = keyFile;
            entry.Ftp.PrivateKeyPassPhrase = "phrase";
            var keys = ServiceContainer.Resolve<IPrivateKeyService>();

            keys.ApplyPrivateKey(entry);
            Assert.Equal(PrivateKeyType.PrivateKeyTypeEncryptedFile, entry.Ftp.PrivateKeyType);
            Assert.StartsWith("-----BEGIN PRIVATE KEY-----", entry.Ftp.PrivateKeyData);
            Assert.Equal("phrase", keys.ResolvePrivateKey(entry).PassPhrase);
            File.WriteAllText(keyFile, "not a key");
            Assert.Throws<InvalidDataException>(() => keys.ResolvePrivateKey(new Connection { ConnectionType = ConnectionType.SFTP, Ftp = { PrivateKeyType = PrivateKeyType.File, PrivateKeyFileName = keyFile } }));

            var providers = ServiceContainer.Resolve<ISecurityProviderService>();
            var passphrase = Assert.IsType<PassphraseSecurityProvider>(providers.CreateSecurityProvider("passphrase"));
            passphrase.SetPassphrase("shared");
            string cipher = passphrase.Encrypt("secret");
            Assert.NotEqual("secret", cipher);
            Assert.Equal("secret", passphrase.Decrypt(cipher));
            Assert.IsType<DefaultSecurityProvider>(providers.CreateSecurityProvider("unknown"));

            var entries = new[] { new Connection { MetaInformation = { Keywords = "web db" } }, new Connection { MetaInformation = { Keywords = "Web" } } };
            var keywords = ServiceContainer.Resolve<IKeywordsService>().GetKeywords("web \"my lab\"", entries);
            Assert.Equal(new[] { ("db", 1, false), ("my lab", 0, true), ("web", 2, true) }, keywords.Select(k => (k.Name, k.Count, k.IsSelected)));
        }
    }
}
