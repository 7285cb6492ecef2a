/*
 * Checks that the program's settings survive a reload, fall back when a file is unreadable and
 * keep the quick connect history bounded. It also checks that the application password locks,
 * unlocks, encrypts and rekeys the protected settings. Each test that changes settings wraps
 * itself in a Snapshot, which keeps the settings files, their .bak copies and the two in-memory
 * keys, and on Dispose writes them back, reloads through Restart and clears the queued dialog
 * answers. Tests that set a password clear it in a finally block, which runs before the using
 * declaration disposes the Snapshot at the end of the method.
 */
using System.Net;
using System.Text;
using Android.App;
using Daldevel.RemoteDesktopManager;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Services.Managers;
using RemoteDesktopManager.Business.Shared.Managers;
using Services.Android.Options;
using Xunit;

namespace Daldevel.Tests
{
    [Collection("Program")]
    public class SettingsLockTests
    {
        /// <summary>
        /// The tests mix this service with the static OptionManager.Options and expect both to read
        /// the same settings.
        /// </summary>
        private readonly IOptionService options = ServiceContainer.Resolve<IOptionService>();

        private readonly ILockService lockService = ServiceContainer.Resolve<ILockService>();

        public SettingsLockTests(ProgramFixture program)
        {
            // Only checks that the fixture started the program with a client.
            Assert.NotNull(program.Application.Client);
        }

        private static Option Options => OptionManager.Options;

        /// <summary>
        /// Keeps the settings files and keys as a test found them, and puts them back after.
        /// </summary>
        private sealed class Snapshot : IDisposable
        {
            /// <summary>
            /// Keyed by file name. A file missing when the snapshot is taken has no key, and
            /// Dispose deletes it instead of writing it.
            /// </summary>
            private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
            /// <summary>
            /// Keeps the key references the program held when the test began; tests set these to
            /// null to act as a restart.
            /// </summary>
            private readonly byte[] localKey = LocalEncryptionManager.Key;
            private readonly byte[] masterKey = UnsafeAdvancedEncryptionManager.Masterkey;

            public Snapshot()
            {
                foreach (var name in Names)
                {
                    // Only existing files are kept, and .bak names are included, so a broken
                    // backup written by a test does not outlive it.
                    if (File.Exists(name))
                        files[name] = File.ReadAllBytes(name);
                }
            }

            /// <summary>
            /// Each of the four settings file names is paired with its .bak name, giving eight
            /// paths.
            /// </summary>
            private static IEnumerable<string> Names => new[] { FileManager.CurrentOptionFileName, FileManager.CurrentOptionExtensionFileName, FileManager.CurrentOptionEncryptionFileName, FileManager.CurrentOptionSensitiveFileName }
                .SelectMany(name => new[] { name, name + ".bak" });

            public void Dispose()
            {
                foreach (var name in Names)
                {
                    // A file the test created that did not exist before is removed, so the next
                    // test sees the same set of files.
                    if (files.TryGetValue(name, out var bytes))
                        File.WriteAllBytes(name, bytes);
                    else
                        File.Delete(name);
                }

                // Keys are put back before Restart, so the reload below runs with the original
                // keys in place.
                LocalEncryptionManager.Key = localKey;
                UnsafeAdvancedEncryptionManager.Masterkey = masterKey;
                Restart();
                // Drops dialog answers a test queued but did not use, so they cannot answer a
                // later test's dialog.
                AlertDialog.Answers.Clear();
            }
        }

        /// <summary>
        /// Reads the settings back from their files as the start does.
        /// </summary>
        private static void Restart()
        {
            // Main settings then sensitive settings: the two loads that bring every saved value of
            // these tests back from disk.
            OptionManager.LoadOptions();
            OptionManager.LoadSensitiveOptions();
        }

        [Fact]
        public void SettingsComeBackAfterARestart()
        {
            using var snapshot = new Snapshot();
            // The program's start is expected to have written both files already.
            Assert.True(File.Exists(FileManager.CurrentOptionFileName));
            Assert.True(File.Exists(FileManager.CurrentOptionEncryptionFileName));

            // One value of each kind: a plain number, a SecureString password, a toolbar
            // dictionary entry, the data source list, a sensitive string and a certificate
            // dictionary entry.
            options.PingTimeout = 4321;
            Options.TodoRefreshDelay = 60;
            Options.OfflinePassword = new NetworkCredential(string.Empty, "offline-secret").SecurePassword;
            Options.RDPToolbarConfiguration[ToolbarButtonType.KeyboardTraditional] = new ToolbarItem("keyboard.svg", new Position(2, 3));
            options.OptionSensitive.DataSources = new BaseConnectionDataSource[] { new XmlConnectionDataSource { Name = "Vault-A" } };
            options.OptionSensitive.OfflineSafePassword = "sensitive-offline";
            options.OptionSensitive.ApplicationKnownCertificatesWithHostname["host.example"] = "THUMBPRINT-9F";
            // Each of the three settings parts is saved before the reload.
            options.SaveOptions();
            options.SaveOptionsSensitive();
            options.SaveOptionExtension();

            Restart();

            Assert.Equal(4321, options.PingTimeout);
            Assert.Equal(60, Options.TodoRefreshDelay);
            // The offline password is compared as plain text, with NetworkCredential converting
            // the SecureString.
            Assert.Equal("offline-secret", new NetworkCredential(string.Empty, Options.OfflinePassword).Password);
            Assert.Equal(new Position(2, 3), Options.RDPToolbarConfiguration[ToolbarButtonType.KeyboardTraditional].Position);
            Assert.Equal("Vault-A", Assert.Single(options.OptionSensitive.DataSources).Name);
            Assert.Equal("sensitive-offline", options.OptionSensitive.OfflineSafePassword);
            Assert.Equal("THUMBPRINT-9F", options.OptionSensitive.ApplicationKnownCertificatesWithHostname["host.example"]);
            // The password must not appear as plain text in the main file. The sensitive file,
            // read as UTF-8, must contain neither the thumbprint nor the data source name.
            Assert.DoesNotContain("offline-secret", File.ReadAllText(FileManager.CurrentOptionFileName));
            string stv = Encoding.UTF8.GetString(File.ReadAllBytes(FileManager.CurrentOptionSensitiveFileName));
            Assert.DoesNotContain("THUMBPRINT-9F", stv);
            Assert.DoesNotContain("Vault-A", stv);
        }

        [Fact]
        public void UnreadableSettingsFallBackToTheBackupThenToDefaults()
        {
            using var snapshot = new Snapshot();
            // Two saves with different values; the test expects the first value, 1111, to end up
            // in the backup and the second in the current file.
            options.PingTimeout = 1111;
            options.SaveOptions();
            options.PingTimeout = 2222;
            options.SaveOptions();

            // With the current file broken, LoadOptions is expected to read the backup and give
            // 1111.
            File.WriteAllText(FileManager.CurrentOptionFileName, "<Option><broken");
            OptionManager.LoadOptions();
            Assert.Equal(1111, options.PingTimeout);

            // With both files unreadable, the options fall back to the value a new Option has.
            File.WriteAllText(FileManager.BackupOptionFileName, "not xml");
            File.WriteAllText(FileManager.CurrentOptionFileName, "not xml either");
            OptionManager.LoadOptions();
            Assert.Equal(new Option().PingTimeout, options.PingTimeout);

            // The serialized options are encoded through UnsafeEncryptionManager with a fixed
            // passphrase and written straight into the current file. LoadOptions must give back
            // 3333 even though the value in memory was set to 1.
            options.PingTimeout = 3333;
            string xml = SerializationManager.SaveObjectToString(Options);
            File.WriteAllText(FileManager.CurrentOptionFileName, UnsafeEncryptionManager.Obfuscate(xml, "{2D270A8C-D8CE-43CB-9A42-4F7A6208868F}"));
            options.PingTimeout = 1;
            OptionManager.LoadOptions();
            Assert.Equal(3333, options.PingTimeout);
        }

        [Fact]
        public void QuickConnectHistoryKeepsTheNewestUpToTheMaximum()
        {
            using var snapshot = new Snapshot();
            // A maximum of three items, starting from an empty history.
            Options.QuickConnectMaxItem = 3;
            options.OptionExtension.QuickConnect.Clear();

            // Trace: h1, h2 and h3 fill the list, then h4 pushes out h1. The second h2 moves to
            // the newest place instead of adding a duplicate, h5 pushes out h3 and h6 pushes out
            // h4. The blank host is not kept, leaving h6, h5, h2, newest first.
            foreach (var host in new[] { "h1", "h2", "h3", "h4", "h2", "h5", "h6", " " })
                QuickConnectManager.Add(new QuickConnectParameter { HostName = host });

            OptionManager.LoadOptions();
            Assert.Equal(new[] { "h6", "h5", "h2" }, options.OptionExtension.QuickConnect);
        }

        [Fact]
        public void ApplicationPasswordLocksAndUnlocksOnlyWithTheRightPassword()
        {
            using var snapshot = new Snapshot();
            try
            {
                // Saving a logon password makes CanLockApplication true and, after a reload,
                // leaves a hash in OptionEncryption.
                lockService.SaveApplicationLogon("Right-Pass1");
                Assert.True(lockService.CanLockApplication);
                OptionManager.LoadOptions();
                Assert.NotNull(options.OptionEncryption.Hash);

                lockService.Lock(false);
                Assert.True(lockService.IsLocked);
                // A wrong password and an empty one are both refused and leave the lock in place;
                // only the saved password unlocks.
                Assert.False(lockService.EnsureApplicationUnlocked("wrong"));
                Assert.False(lockService.EnsureApplicationUnlocked(string.Empty));
                Assert.True(lockService.IsLocked);
                Assert.True(lockService.EnsureApplicationUnlocked("Right-Pass1"));
                Assert.False(lockService.IsLocked);
            }
            finally
            {
                // Cleared in finally so a failing assert does not leave a password for later
                // tests. Afterwards locking is unavailable and the hash is gone.
                lockService.ClearApplicationLogon();
            }

            Assert.False(lockService.CanLockApplication);
            Assert.Null(options.OptionEncryption.Hash);
        }

        [Fact]
        public void LegacyMd5StampIsStillAccepted()
        {
            using var snapshot = new Snapshot();
            try
            {
                // A legacy data source carries the MD5 of Old-Pass as its VersionStamp; unlocking
                // with Old-Pass is expected to succeed and to store a hash.
                Options.DataSourcesLegacy = new BaseConnectionDataSource[] { new XmlConnectionDataSource { Name = "Legacy", VersionStamp = UnsafeEncryptionManager.CalculateMD5("Old-Pass") } };

                Assert.False(lockService.EnsureApplicationUnlocked("wrong"));
                Assert.True(lockService.EnsureApplicationUnlocked("Old-Pass"));
                Assert.NotNull(options.OptionEncryption.Hash);
            }
            finally
            {
                // Both the legacy list and the logon are reset, since the unlock stored a hash.
                Options.DataSourcesLegacy = Array.Empty<BaseConnectionDataSource>();
                lockService.ClearApplicationLogon();
            }
        }

        [Fact]
        public void PasswordEncryptionKeysTheProtectedFieldsAndClearingRekeys()
        {
            using var snapshot = new Snapshot();
            // The test writes this file encrypted with the master key and expects it to hold its
            // plain text once the logon is cleared.
            string credentials = Path.Combine(FileManager.LocalApplicationDirectory, "Credentials.rdt");
            try
            {
                // The encrypt flag is set before the logon is saved. The test then expects the
                // main file not to show the legacy data source name and IsEncryptedByLock to be
                // true.
                Options.ApplicationPasswordEncrypt = true;
                lockService.SaveApplicationLogon("Enc-Pass1");
                Options.DataSourcesLegacy = new BaseConnectionDataSource[] { new XmlConnectionDataSource { Name = "Enc-Vault" } };
                options.OptionSensitive.OfflineSafePassword = "enc-offline";
                options.OptionSensitive.MigrationVersion = 1;
                options.SaveOptions();
                options.SaveOptionsSensitive();
                File.WriteAllText(credentials, "personal-creds".EncryptWithKeyAsBase64String(UnsafeAdvancedEncryptionManager.Masterkey));
                Assert.DoesNotContain("Enc-Vault", File.ReadAllText(FileManager.CurrentOptionFileName));
                Assert.True(options.OptionEncryption.IsEncryptedByLock);

                // A restart: no key in memory until the password is given.
                LocalEncryptionManager.Key = null;
                UnsafeAdvancedEncryptionManager.Masterkey = null;
                Options.ApplicationPassword = null;
                // With the keys and the password dropped, the reload is expected to leave the
                // legacy data source list empty.
                OptionManager.LoadOptions();
                Assert.Empty(Options.DataSourcesLegacy);

                // A wrong password leaves no local key set; the right one brings back both the
                // data source and the sensitive value.
                Assert.False(lockService.EnsureApplicationUnlocked("wrong"));
                Assert.Null(LocalEncryptionManager.Key);
                Assert.True(lockService.EnsureApplicationUnlocked("Enc-Pass1"));
                Assert.Equal("Enc-Vault", Assert.Single(Options.DataSourcesLegacy).Name);
                Assert.Equal("enc-offline", options.OptionSensitive.OfflineSafePassword);
            }
            finally
            {
                // Clearing the logon is expected to rekey the protected data, so IsEncryptedByLock
                // turns false and the credentials file holds plain text.
                lockService.ClearApplicationLogon();
                Options.DataSourcesLegacy = Array.Empty<BaseConnectionDataSource>();
            }

            Assert.False(options.OptionEncryption.IsEncryptedByLock);
            Assert.Equal("personal-creds", File.ReadAllText(credentials));
            // The credentials file is not one of the Snapshot's names, so the test deletes it
            // itself.
            File.Delete(credentials);
        }

        [Fact]
        public void TheLockScreenAsksThePasswordThenTheGoogleAuthenticatorCode()
        {
            using var snapshot = new Snapshot();
            // GoogleBase32 below supplies the raw bytes of this Base32 key for computing codes.
            const string key = "JBSWY3DPEHPK3PXP";
            try
            {
                lockService.SaveApplicationLogon("Lock-Pass1");
                lockService.GoogleAuthenticatorKey = key;
                options.SaveOptionsSensitive();
                // The expected code is for the current 30-second step: the Unix time in seconds
                // divided by 30.
                string right = GoogleAuthenticatorTwoFactorDescriptor.ComputeCode(GoogleBase32(key), DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30);
                // Adding 500000 modulo 1000000 always gives a different six-digit code; for
                // example 600123 becomes 100123, and D6 keeps any leading zeros.
                string wrong = ((int.Parse(right) + 500000) % 1000000).ToString("D6");

                // Dialogs take their answers in queue order: the password first, then the wrong
                // code. The app must stay locked, with the Google Authenticator dialog shown last.
                AlertDialog.Answers.Enqueue((UIResources.butOk, "Lock-Pass1"));
                AlertDialog.Answers.Enqueue((UIResources.butOk, wrong));
                lockService.Lock(false);
                Assert.True(lockService.IsLocked);
                Assert.Equal(ServiceContainer.Resolve<ITwoFactorService>().Find(TwoFactorAuthenticationType.GoogleAuthenticator).Name, AlertDialog.Shown.Last().Title);

                // The value set while locked is expected to be gone after the unlock through
                // LockUI.
                options.OptionSensitive.OfflineSafePassword = "changed while locked";
                AlertDialog.Answers.Enqueue((UIResources.butOk, "Lock-Pass1"));
                AlertDialog.Answers.Enqueue((UIResources.butOk, right));
                Daldevel.RemoteDesktopManager.Kernel.UIService.LockUI();
                Assert.False(lockService.IsLocked);
                Assert.NotEqual("changed while locked", options.OptionSensitive.OfflineSafePassword);
            }
            finally
            {
                // Empties the key, clears the password and saves the sensitive settings, so the
                // key is not left in the file.
                lockService.GoogleAuthenticatorKey = string.Empty;
                lockService.ClearApplicationLogon();
                options.SaveOptionsSensitive();
            }
        }

        private static byte[] GoogleBase32(string key)
        {
            // "JBSWY3DPEHPK3PXP" is the Base32 of these ten bytes.
            return Encoding.ASCII.GetBytes("Hello!").Concat(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }).ToArray();
        }

        [Fact]
        public void UnsafeEncryptionRoundTripsAndAWrongPassPhraseGivesNothing()
        {
            // No Snapshot here, since these calls change no settings.
            var service = ServiceContainer.Resolve<IUnsafeEncryptionService>();

            // Text and bytes round-trip with the same phrase; a salted decrypt with a different
            // phrase returns null instead of the data.
            string obfuscated = service.Obfuscate("plain text", "phrase");
            Assert.NotEqual("plain text", obfuscated);
            Assert.Equal("plain text", service.Deobfuscate(obfuscated, "phrase"));

            string salted = service.EncryptWithSalt("salted text", "phrase", "salt");
            Assert.Equal("salted text", service.DecryptWithSalt(salted, "phrase", "salt"));
            Assert.Null(service.DecryptWithSalt(salted, "other", "salt"));
            byte[] bytes = service.EncryptWithSalt(new byte[] { 1, 2, 3 }, "phrase", "salt");
            Assert.Equal(new byte[] { 1, 2, 3 }, service.DecryptWithSalt(bytes, "phrase", "salt"));
            Assert.Null(service.DecryptWithSalt(bytes, "other", "salt"));
        }
    }
}
