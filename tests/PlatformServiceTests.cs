/*
 * Exercises the platform services that the started program registers in ServiceContainer: file and
 * install-path lookup, system and application info, clipboard, URL tracking, broadcasts, tray
 * notices and UI-thread scheduling. All of these tests share the one program that ProgramFixture
 * starts for the "Program" collection. Tests that change process-wide state (PATH, saved install
 * paths, Build.Brand, the SDK level) restore it in a finally block so later tests see it
 * unchanged. Results are checked through the service interfaces and also through what the host
 * records, such as Toast.Shown, Context.StartedIntents and the host clipboard.
 */
using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils.Android;
using Services.Android.Helpers;
using Services.Android.Objects;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// Joins the collection whose fixture starts the program once. xUnit runs the tests of one
    /// collection one at a time, and the process-wide changes below rely on that.
    /// </summary>
    [Collection("Program")]
    public class PlatformServiceTests
    {
        private readonly ProgramFixture program;

        public PlatformServiceTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// Reads the host clipboard directly, so the tests can inspect the extras the service wrote
        /// on the clip description and not only the text it returns.
        /// </summary>
        private static Android.Content.ClipboardManager HostClipboard => (Android.Content.ClipboardManager)TestHost.Context.GetSystemService(Context.ClipboardService);

        [Fact]
        public void FileServiceKeepsItsFoldersAndFilesUnderTheDataFolder()
        {
            var files = ServiceContainer.Resolve<IFileService>();

            Assert.Equal(program.DataFolder, files.LocalApplicationDirectory);
            // Each derived path must start with the data folder, so nothing the service writes
            // lands outside it.
            Assert.All(new[] { files.LogFileName, files.TempDirectory, files.GetDataSourcesDirectory(), files.CurrentOptionFileName }, p => Assert.StartsWith(program.DataFolder, p));
            Assert.True(Directory.Exists(files.TempDirectory));

            // The path is relative to the data folder, and the missing Notes folder gets created,
            // as the read of the combined absolute path shows.
            files.WriteAllText(Path.Combine("Notes", "a.txt"), "x");
            string written = Path.Combine(program.DataFolder, "Notes", "a.txt");
            Assert.Equal("x", File.ReadAllText(written));
            // The expected value is the lowercase hex MD5 of the UTF-8 bytes of "x", so the
            // service must hash the raw file bytes and format them the same way.
            Assert.Equal(Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("x"))).ToLowerInvariant(), files.GetFileMD5Hash(written));
            // A missing file yields an empty string rather than an exception.
            Assert.Equal(string.Empty, files.GetFileMD5Hash(written + ".none"));
            Assert.True(files.IsRDMFile("list.RDM"));
            // Each invalid character, here ':' and '?', becomes one underscore.
            Assert.Equal("a_b_c.txt", files.ReplaceInvalidChars("a:b?c.txt"));
            // The extension is kept when trimming to 7 characters: the name part shrinks from
            // "abcdef" to "abc", and "abc.txt" is 7 long.
            Assert.Equal("abc.txt", files.ReduceFileNameToSizeX("abcdef.txt", 7));
        }

        [Fact]
        public void InstallPathIsFoundOnThePathSavedAndFoundAgain()
        {
            // A private folder holding the tool, so the tool can be found only through PATH.
            string folder = Directory.CreateTempSubdirectory("daldevel-path").FullName;
            string tool = Path.Combine(folder, "daldevel-tool");
            File.WriteAllText(tool, "#!/bin/sh\n");
            // Marks the script executable for its owner, as a program found on PATH would be.
            File.SetUnixFileMode(tool, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
            var info = new InstallationPathInfo { Name = "Daldevel test tool", CheckFileNames = new[] { "daldevel-tool" }, EnableWhere = true };
            var paths = ServiceContainer.Resolve<IInstallationPathService>();
            string oldPath = Environment.GetEnvironmentVariable("PATH");
            // Puts the folder first on PATH for this process. The finally block puts the old value
            // back, because other tests share the process.
            Environment.SetEnvironmentVariable("PATH", folder + Path.PathSeparator + oldPath);
            try
            {
                // Before anything is saved, the only path found is the folder from PATH, and
                // PathValue holds one empty string.
                Assert.Equal(new[] { folder }, paths.GetPaths(info, true, true));
                Assert.Equal(new[] { string.Empty }, info.PathValue);

                // Saves a custom path of three ';'-separated parts, with an empty middle part,
                // together with an executable override.
                InstallationPathManager.Save(info, folder + ";;Tools", "daldevel-tool");
                OptionManager.SaveOptions();
                // Reads the option file back from disk after saving, so the asserts check what was
                // persisted and not the in-memory copy.
                Option saved = OptionManager.LoadImportOption(FileManager.CurrentOptionFileName);
                Assert.Contains(saved.CustomInstallationPathArray, c => c.Name == info.Name && c.Path == folder + ";;Tools");
                Assert.Contains(saved.ExecutableOverrideArray, c => c.Name == info.Name && c.Path == "daldevel-tool");
                // The saved value splits into the folder, an empty entry kept in its place, and
                // "Tools" resolved against the current directory.
                Assert.Equal(new[] { folder, string.Empty, Path.GetFullPath("Tools") }, paths.GetPaths(info, true, false));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", oldPath);
                // Saving empty values clears both entries for this name, so later tests find none.
                InstallationPathManager.Save(info, string.Empty, string.Empty);
            }

            // With PATH restored and nothing saved, the tool is no longer found.
            Assert.Null(InstallationPathManager.Where("daldevel-tool"));
            string file = Path.Combine(folder, "paths.cfg");
            // An entry with an extra Later element, followed by an entry that has a name but no
            // path.
            File.WriteAllText(file, "<Option><CustomInstallationPathArray><CustomInstallationPath><Name>a</Name><Path>p</Path><Later>1</Later></CustomInstallationPath>"
                + "<CustomInstallationPath><Name>b</Name></CustomInstallationPath></CustomInstallationPathArray></Option>");
            // Only the entry with a path survives the load.
            CustomInstallationPath kept = Assert.Single(OptionManager.LoadImportOption(file).CustomInstallationPathArray);
            // The unrecognised element is kept as an unknown property under its own name rather
            // than lost.
            Assert.Equal("Later", Assert.Single(kept.UnknownProperties).Name);
        }

        [Fact]
        public void InstallPathRefusesAFolderWithoutTheCheckFileOrItsOverride()
        {
            string folder = Directory.CreateTempSubdirectory("daldevel-install").FullName;
            File.WriteAllText(Path.Combine(folder, "client.bin"), string.Empty);
            // The check file never exists in the folder, so only an override that names a present
            // file can make the folder valid.
            var info = new InstallationPathInfo { Name = "Daldevel override tool", CheckFileNames = new[] { "missing.exe" } };

            // With no override the folder fails. Of the two overrides, wrong.bin fails and
            // client.bin passes because only client.bin exists.
            Assert.False(InstallationPathManager.CheckFileNameIsValid(folder, info));
            Assert.False(InstallationPathManager.CheckFileNameIsValid(folder, info, "wrong.bin"));
            Assert.True(InstallationPathManager.CheckFileNameIsValid(folder, info, "client.bin"));

            // The override is saved wrapped in double quotes, and the next line shows the quotes
            // are stripped when it is read back.
            InstallationPathManager.Save(info, folder, "\"client.bin\"");
            try
            {
                Assert.Equal("client.bin", InstallationPathManager.GetExecutableOverride(info.Name, "other.bin"));
                // This now passes even though wrong.bin is given, so the saved override is what
                // gets checked.
                Assert.True(InstallationPathManager.CheckFileNameIsValid(folder, info, "wrong.bin"));
            }
            finally
            {
                InstallationPathManager.Save(info, string.Empty, null);
            }

            // With the override cleared, the default passed in is returned unchanged.
            Assert.Equal("other.bin", InstallationPathManager.GetExecutableOverride(info.Name, "other.bin"));
        }

        [Fact]
        public void PlatformServicesAnswerFromTheHost()
        {
            var system = ServiceContainer.Resolve<ISystemService>();
            var application = ServiceContainer.Resolve<IApplicationService>();

            Assert.Equal("generic Stand-in (Android 13 - API 33)", system.OSInfo);
            Assert.True(system.IsThreeFingerTouchSupported);
            Assert.Equal("2026.12.0", application.Version);
            Assert.Equal(ApplicationManager.Descriptor.ApplicationName, application.ApplicationName);
            Assert.False(application.DesignMode);
            // Formatting the label with an empty value gives the fixed prefix of the text. Only
            // that prefix is compared, because the time that follows changes from run to run.
            Assert.StartsWith(string.Format(UIResources.lblRunningSinceValue, string.Empty), application.RunningSinceText);
            Assert.False(ServiceContainer.Resolve<IConsoleService>().ConsoleMode);
            Assert.Null(ServiceContainer.Resolve<IConsoleService>().Run(new[] { "/help" }));
            ServiceContainer.Resolve<IUpdateService>().CheckForUpdate();
            Assert.False(ServiceContainer.Resolve<IUpdateService>().NewVersionFound);
        }

        [Fact]
        public void SystemServiceTellsDeviceBrandsApart()
        {
            var system = ServiceContainer.Resolve<ISystemService>();
            // Build.Brand is writable in the test host. It is saved here and put back in finally.
            string brand = Build.Brand;
            try
            {
                // With an Amazon brand, three-finger touch and the full-screen terminal are both
                // off.
                Build.Brand = "AMAZON";
                Assert.True(system.IsAmazonDevice);
                Assert.False(system.IsThreeFingerTouchSupported);
                Assert.False(system.IsTerminalFullScreenSupported);

                // Switching to Samsung turns both back on for the same service instance, so the
                // checks read Build.Brand each time instead of caching it.
                Build.Brand = "Samsung";
                Assert.True(system.IsTerminalFullScreenSupported);
                Assert.True(system.IsThreeFingerTouchSupported);
            }
            finally
            {
                Build.Brand = brand;
            }
        }

        [Fact]
        public void ClipboardCopiesTextMarksSensitiveDataAndRefusesOneMegabyte()
        {
            var clipboard = ServiceContainer.Resolve<IClipboardService>();

            // isSensitive puts the IS_SENSITIVE flag into the clip description extras, which the
            // host clipboard shows below.
            Assert.True(clipboard.Copy("secret", isSensitive: true));
            Assert.Equal("secret", clipboard.GetText());
            Assert.True(clipboard.CanPaste);
            Assert.True(HostClipboard.PrimaryClipDescription.Extras.GetBoolean("android.content.extra.IS_SENSITIVE"));

            // The legacy copy method writes no extras at all.
            Assert.True(clipboard.Copy("plain", forceMethod: ClipboardCopyMethod.Legacy));
            Assert.Equal("plain", clipboard.GetText());
            Assert.Null(HostClipboard.PrimaryClipDescription.Extras);

            // A 500,000-character string is refused with the size-limit toast. The earlier clip
            // stays in place, as the last GetText shows.
            Assert.False(clipboard.Copy(new string('a', 500_000)));
            Assert.Contains(MsgResources.UnableToCopyToTheDeviceClipboardTheDataExceedsOneMb, Toast.Shown);
            // Empty text is refused as well, with its own toast.
            Assert.False(clipboard.Copy(string.Empty));
            Assert.Contains(MsgResources.NothingToCopyToTtheClipboard, Toast.Shown);
            Assert.Equal("plain", clipboard.GetText());
        }

        [Fact]
        public void TrackingTagsTheUrlBeforeItsFragmentAndHandsItToTheHost()
        {
            var tracking = ServiceContainer.Resolve<ITrackingService>();

            tracking.OpenUrl("daldevel.example/help?x=1#part", tracking.CampaignHelp);
            // Passed on as given, fragment included.
            tracking.OpenUrlNoTracking("https://daldevel.example/plain#top");
            // No application handles this scheme, so a toast names the scheme instead of an intent
            // being opened.
            tracking.OpenUrl("jump://daldevel.example/file");

            string code = ApplicationManager.Descriptor.TrackingCode;
            // Keeps only the intents for this test's host, because other tests start intents in
            // the same shared context.
            var opened = Context.StartedIntents.Where(i => i.Data?.ToString().Contains("daldevel.example") == true).ToList();
            Assert.All(opened, i => Assert.Equal(Intent.ActionView, i.Action));
            // utm_source comes from the descriptor's tracking code, the medium is fixed as native,
            // and the campaign is help.
            Assert.Equal(new[] { $"http://daldevel.example/help?x=1&utm_source={code}&utm_medium=native&utm_campaign=help#part", "https://daldevel.example/plain#top" }, opened.Select(i => i.Data.ToString()));
            Assert.Contains(string.Format(MsgResources.NoApplicationAvailableForX, "jump"), Toast.Shown);
        }

        [Fact]
        public void BroadcastReachesOnlyItsSubscriberAndOutlivesAFailingHandler()
        {
            // BlockingCollection lets the test wait for a delivery made on another thread.
            var received = new BlockingCollection<Intent>();
            bool failed = false;
            var receiver = new GenericBroadcastReceiverV2
            {
                BroadcastReceiverAction = intent =>
                {
                    // The first delivery throws on purpose, to show that a failing handler does
                    // not end the subscription.
                    if (!failed)
                    {
                        failed = true;
                        throw new InvalidOperationException("handler failure");
                    }

                    received.Add(intent);
                },
            };
            // Hands back the subscription that UnregisterReceiver takes later.
            BroadcastManagerHelper.RegisterReceiver(out IDisposable subscription, receiver, "daldevel.test", "ping", null, string.Empty);
            try
            {
                // The first matching broadcast reaches the throwing handler. The next two differ
                // in the first or second key and must not arrive. Only the last one, which carries
                // a "who" extra, gets added.
                BroadcastManagerHelper.SendBroadcast("daldevel.test", "ping");
                BroadcastManagerHelper.SendBroadcast("daldevel.other", "ping");
                BroadcastManagerHelper.SendBroadcast("daldevel.test", "pong");
                BroadcastManagerHelper.SendBroadcast("daldevel.test", "ping", Tuple.Create("who", "test"));

                // Waits up to five seconds. The item taken carries the extra, so it is the fourth
                // broadcast and not one of the others.
                Assert.True(received.TryTake(out Intent intent, 5000));
                Assert.Equal("test", intent.Extras.GetString("who"));
            }
            finally
            {
                BroadcastManagerHelper.UnregisterReceiver(subscription);
            }

            // After unregistering, a matching broadcast must not arrive within 300 ms.
            BroadcastManagerHelper.SendBroadcast("daldevel.test", "ping");
            Assert.False(received.TryTake(out _, 300));
        }

        [Fact]
        public void TrayNoticeIsShownAsAToast()
        {
            ServiceContainer.Resolve<ITrayNotifierService>().ShowStatusToolTip("Daldevel", "Entry opened", null);

            Assert.Contains("Entry opened", Toast.Shown);
        }

        [Fact]
        public void UIThreadKeepsTheOrderAndOldHostsGetNoSensitiveFlag()
        {
            var seen = new List<int>();
            Exception error = null;
            using var done = new ManualResetEventSlim();
            // Sends 300 values and then an error through ObserveOnUIThread. The error handler sets
            // the event once everything before it has been delivered.
            using (Observable.Range(0, 300).Concat(Observable.Throw<int>(new InvalidOperationException())).ObserveOnUIThread().Subscribe(seen.Add, ex => { error = ex; done.Set(); }))
            {
                // The subscription is disposed only after the error has arrived, so no delivery is
                // cut short.
                Assert.True(done.Wait(5000));
            }

            // All values arrive, in their original order.
            Assert.Equal(Enumerable.Range(0, 300), seen);
            Assert.IsType<InvalidOperationException>(error);

            var clip = ClipData.NewPlainText("label", "text");
            BuildVersionCodes sdk = Build.VERSION.SdkInt;
            try
            {
                // Android S is API 31, which comes before the IS_SENSITIVE clip extra added in API
                // 33. The helper must then leave the description without extras.
                Build.VERSION.SdkInt = BuildVersionCodes.S;
                clip.ApplySensitiveClipData();
            }
            finally
            {
                Build.VERSION.SdkInt = sdk;
            }

            Assert.Null(clip.Description.Extras);
        }
    }
}
