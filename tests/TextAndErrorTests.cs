/*
 * Runs against the program started for the "Program" test collection and checks its text, culture
 * and error handling. The checks cover language and culture choice, resource texts, time, date and
 * file-size formatting, and the country list. They also cover how HandleError sorts exceptions:
 * going offline, showing dialogs, staying silent or leaving the error to the caller. Two lists on
 * AlertDialog carry state between the program and the tests: Shown records every dialog raised,
 * and Answers queues the button the next dialog gets. The constructor empties Shown and Dispose
 * resets the data source, offline mode and Answers, so each test sees only its own effects.
 * UseSqlServer and Sql build the data source and the SqlException instances the error tests feed
 * in.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Android.App;
using Client.Helpers;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils.Android;
using ProfileService = Daldevel.RemoteDesktopManager.Kernel.ProfileService;
using Microsoft.Data.SqlClient;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// xUnit never runs tests of one collection in parallel. These tests change global program
    /// state such as the current culture, the selected data source, offline mode and the dialog
    /// lists, so they must run one at a time.
    /// </summary>
    [Collection("Program")]
    public class TextAndErrorTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so both services are resolved again
        /// for every test.
        /// </summary>
        private readonly IErrorService errors = ServiceContainer.Resolve<IErrorService>();
        private readonly ILocalizationService localization = ServiceContainer.Resolve<ILocalizationService>();

        /// <summary>
        /// Taking the ProgramFixture makes xUnit supply the started program. Clearing Shown means
        /// each test's dialog assertions count only the dialogs that test caused.
        /// </summary>
        public TextAndErrorTests(ProgramFixture program)
        {
            AlertDialog.Shown.Clear();
        }

        /// <summary>
        /// Runs after every test. It deselects the data source set by UseSqlServer, leaves offline
        /// mode and drops any queued answers the test did not use, so no test inherits another's
        /// connection state.
        /// </summary>
        public void Dispose()
        {
            ServiceContainer.Resolve<IDataSourceService>().DataSource = null;
            OfflineManager.GoOnline();
            AlertDialog.Answers.Clear();
        }

        [Fact]
        public void ChosenLanguageDrivesCultureAndIsSavedOnceTheUserInterfaceIsUp()
        {
            // Keeps the language and both thread cultures so the finally block can restore them.
            // Otherwise later tests would parse and format in German.
            string saved = LocalizationManager.CurrentLanguage;
            var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            var initial = localization.InitialCultureInfo;
            Assert.Equal("en-US", LocalizationManager.LanguageInfos[0].CultureName);
            // The test expects the language to be written to the options, and it checks first that
            // the user interface is already initialized.
            Assert.True(UIService.Initialized);

            try
            {
                LocalizationManager.CurrentLanguage = "de";
                Assert.Equal("de", OptionManager.Options.CurrentLanguage);
                Assert.Equal("de-DE", CultureInfo.CurrentUICulture.Name);
                Assert.Equal("dd.MM.yyyy", localization.CurrentDateFormat);
                // Changing the language keeps the same InitialCultureInfo instance.
                Assert.Same(initial, localization.InitialCultureInfo);
                // Under de-DE the comma is the decimal separator, so "1,5 KB" reads as 1.5 × 1024
                // = 1536 bytes.
                Assert.Equal(1536L, UIHelper.GetFileSizeFromDisplay("1,5 KB"));
            }
            finally
            {
                LocalizationManager.CurrentLanguage = saved;
                (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
            }
        }

        [Fact]
        public void CultureTablePinsRegionsAndFallsBackToEnglish()
        {
            // The culture table maps "FR" to fr-CA rather than to fr-FR, and it accepts the name
            // in upper case.
            Assert.Equal("fr-CA", LocalizationHelper.CreateCultureInfo("FR").Name);
            // The name zh-CHS resolves to the culture zh-Hans.
            Assert.Equal("zh-Hans", LocalizationHelper.CreateCultureInfo("zh-CHS").Name);
            Assert.Equal("nb-NO", LocalizationHelper.CreateCultureInfo("nb").Name);
            // A null name and an unknown name both fall back to en-US, through the helper and
            // through the service alike.
            Assert.Equal("en-US", LocalizationHelper.CreateCultureInfo(null).Name);
            Assert.Equal("en-US", localization.CreateCultureInfo("not a culture").Name);

            var languages = LocalizationHelper.HardcodedLanguageInfos;
            Assert.Equal("en-US", languages[0].CultureName);
            // After the first entry, English, the languages are ordered by their display text with
            // ordinal comparison.
            var others = languages.Skip(1).Select(l => l.Text).ToList();
            Assert.Equal(others.OrderBy(t => t, StringComparer.Ordinal), others);
            // No listed language falls through to the en-US fallback, so each entry in the table
            // resolves to a culture of its own.
            Assert.All(languages.Skip(1), l => Assert.NotEqual("en-US", LocalizationHelper.CreateCultureInfo(l.CultureName).Name));
        }

        [Fact]
        public void TextsComeFromTheResourcesOrFallBackToTheirKey()
        {
            Assert.Equal("Password viewed", localization.GetEnumText(ConnectionLogMessage.PasswordViewed));
            Assert.Equal("Sealed", localization.GetEnumText((SealState?)SealState.Sealed));
            // CopyCustomData has no resource text, so its enum name comes back instead.
            Assert.Equal("CopyCustomData", localization.GetEnumText(ConnectionLogMessage.CopyCustomData));
            Assert.Equal("Shift+Tab", localization.GetUIText("Shortcut_ShiftTab"));
            Assert.Equal("Ctrl+Shift+S", localization.GetUIText("ShortcutBinding_CtrlShiftS"));
            Assert.Equal("lblNoSuchText", localization.GetUIText("lblNoSuchText"));
            // With the second argument set to true, a missing key gives null instead of the key
            // itself.
            Assert.Null(localization.GetUIText("lblNoSuchText", true));
            Assert.Equal(UIResources.lblNo, localization.GetYesNo(false));

            // A count of one gives the singular label.
            Assert.Equal("1 entry", LocalizationManager.GetEntryCountLabel(1));
            Assert.Equal("2 entries", LocalizationManager.GetEntryCountLabel(2));
            // When the shown count equals the total, the label has no "of" part; "3 of 10" appears
            // only when they differ.
            Assert.Equal("5 entries", LocalizationManager.GetEntryCountLabel(5, 5));
            Assert.Equal("3 of 10 entries", LocalizationManager.GetEntryCountLabel(3, 10));
        }

        [Fact]
        public void TimeSpansDatesAndFileSizesReadAsTheUserSeesThem()
        {
            // 90061 s = 86400 + 3600 + 60 + 1, which gives one of each unit. Units stay singular
            // even for larger values, as in "2 hour".
            Assert.Equal("1 day 1 hour 1 min 1 sec", UIHelper.FormatTimeSpan(TimeSpan.FromSeconds(90061)));
            // 7205 s = 7200 + 5, so the hours and seconds appear and the zero minutes are left
            // out.
            Assert.Equal("2 hour 5 sec", UIHelper.FormatTimeSpan(7205));
            Assert.Equal(string.Empty, UIHelper.FormatTimeSpan(0));

            // Date and time patterns come from OriginalCultureInfo, not from the current culture
            // set by the language.
            var original = LocalizationManager.OriginalCultureInfo.DateTimeFormat;
            Assert.Equal(original.LongDatePattern, UIHelper.GetDateFormat(true));
            // With these arguments the expected pattern is the short date, then a space, then the
            // long time.
            Assert.Equal(original.ShortDatePattern + " " + original.LongTimePattern, UIHelper.GetDateTimeFormat(false, true));
            Assert.Equal(original.ShortTimePattern, UIHelper.GetTimeFormat());

            // Units step by 1024: 2 GB = 2 × 1024³ and 1.5 MB = 1.5 × 1048576 = 1572864.
            Assert.Equal(2L * 1024 * 1024 * 1024, UIHelper.GetFileSizeFromDisplay("2 GB"));
            Assert.Equal(1572864L, UIHelper.GetFileSizeFromDisplay("1.5 MB"));
            Assert.Equal(512L, UIHelper.GetFileSizeFromDisplay("512 Bytes"));
            // An unknown unit or a non-numeric amount yields 0 rather than an exception.
            Assert.Equal(0L, UIHelper.GetFileSizeFromDisplay("12 apples"));
            Assert.Equal(0L, UIHelper.GetFileSizeFromDisplay("many MB"));
        }

        [Fact]
        public void CountryListTranslatesNamesAndCodesBothWays()
        {
            var countries = ServiceContainer.Resolve<ICountryService>();

            Assert.True(countries.Countries.Count > 200);
            // No two countries share a code.
            Assert.Equal(countries.Countries.Count, countries.Countries.Select(c => c.Code).Distinct().Count());
            Assert.Equal("Canada", countries.GetCountryName("ca"));
            // Lookups ignore case in both directions. A name not in the list gives an empty code
            // rather than null.
            Assert.Equal("CA", countries.GetCountryCode("CANADA"));
            Assert.Equal("CA", countries.GetCountryCode("ca"));
            Assert.Equal(string.Empty, countries.GetCountryCode("Atlantis"));
        }

        [Fact]
        public void LostConnectionTakesTheDataSourceOffline()
        {
            // With AutoGoOffline set, a lost connection switches to the cached copy without
            // asking. The data source stays ready, no dialog is shown, and the log records the
            // switch under the source's name.
            var source = UseSqlServer(autoGoOffline: true);

            Assert.True(errors.HandleError(new WebException("Unable to connect to the remote server")));

            Assert.True(OfflineManager.IsOffline);
            Assert.True(ConnectionManager.IsReady);
            Assert.Empty(AlertDialog.Shown);
            Assert.Contains("Offline mode: " + source.Name, File.ReadAllText(FileManager.LogFileName));
        }

        [Fact]
        public void LostConnectionAsksBeforeGoingOffline()
        {
            // Without AutoGoOffline and with no queued answer, the error raises two dialogs. The
            // source stays online, is not ready and is marked as cancelled by the user. The first
            // dialog offers Yes, Cancel and Retry.
            var source = UseSqlServer(autoGoOffline: false);

            Assert.True(errors.HandleError(new WebException("Error: NameResolutionFailure")));
            Assert.False(OfflineManager.IsOffline);
            Assert.False(ConnectionManager.IsReady);
            Assert.True(source.UserCancelled);
            Assert.Equal(2, AlertDialog.Shown.Count);
            Assert.Equal(new[] { UIResources.lblYes, UIResources.lblCancel, UIResources.lblRetry }, AlertDialog.Shown[0].Buttons);

            // Queuing Yes answers the next dialog. An AggregateException holding an IOException
            // and a SocketException also counts as a lost connection and takes the source offline.
            AlertDialog.Answers.Enqueue((UIResources.lblYes, null));
            Assert.True(errors.HandleError(new AggregateException(new IOException(), new SocketException())));
            Assert.True(OfflineManager.IsOffline);
            Assert.True(ConnectionManager.IsReady);

            // The test returns online and resets the offline state for the engine. The timeout
            // error then shows a single OK dialog and leaves the source not ready.
            OfflineManager.GoOnline();
            OfflineManager.Reset(source.Engine, true);
            AlertDialog.Shown.Clear();
            Assert.True(errors.HandleError(new InvalidOperationException("Timeout expired")));
            Assert.Equal(new[] { UIResources.butOk }, Assert.Single(AlertDialog.Shown).Buttons);
            Assert.False(ConnectionManager.IsReady);

            // The test sets ready first so the next assertion shows that a user cancel together
            // with a disconnect clears it.
            ConnectionManager.IsReady = true;
            Assert.True(errors.HandleError(new AggregateException(new UserCancelConnectionException(), new DisconnectConnectionException("gone"))));
            Assert.False(ConnectionManager.IsReady);
        }

        [Fact]
        public void SqlErrorsAreSortedByNumberAndMessage()
        {
            // The SQL Server source is selected because HandleError works on the current data
            // source.
            UseSqlServer(autoGoOffline: false);
            var missingTable = Sql(208, "Invalid object name 'Connections'.");
            var network = Sql(53, "A network-related or instance-specific error occurred.");

            // IsSQLException matches when the error number is any of the listed ones. The string
            // overload matches text in the message.
            Assert.True(errors.IsSQLException(missingTable, 208, 547));
            Assert.False(errors.IsSQLException(missingTable, 18456));
            Assert.True(errors.IsSQLException(network, "instance-specific"));
            // Connection-type detection also finds a SqlException wrapped inside an
            // AggregateException.
            Assert.True(errors.IsSqlConnectionTypeException(new AggregateException(network)));

            // The login failure (18456) is handled without any dialog.
            Assert.True(errors.HandleError(Sql(18456, "Login failed for user 'sa'.")));
            Assert.Empty(AlertDialog.Shown);

            // A network-related SQL error is answered with the message that asks the user to check
            // the VPN.
            Assert.True(errors.HandleError(network));
            Assert.Equal(MsgResources.UnableToAccessDatabaseCheckVPN, AlertDialog.Shown[0].Message);

            AlertDialog.Shown.Clear();
            Assert.True(errors.HandleError(missingTable));
            // The dialog for this error appears some time after HandleError returns, so the test
            // waits up to five seconds for it. If it never comes, indexing Shown[0] fails.
            SpinWait.SpinUntil(() => AlertDialog.Shown.Count > 0, 5000);
            Assert.Equal(MsgResources.AnErrorOccured, AlertDialog.Shown[0].Title);
            Assert.Contains("SqlException: Invalid object name", File.ReadAllText(FileManager.LogFileName));
        }

        [Fact]
        public void OtherErrorsAreHandledOrLeftToTheCaller()
        {
            // An ObjectDisposedException is absorbed silently.
            Assert.True(errors.HandleError(new ObjectDisposedException("view")));
            Assert.Empty(AlertDialog.Shown);

            // A login exception shows its own message in exactly one dialog.
            Assert.True(errors.HandleError(new RDMSLoginException("Invalid user name or password.")));
            Assert.Equal("Invalid user name or password.", Assert.Single(AlertDialog.Shown).Message);

            // An exception thrown by the program's own code is not handled and is left to the
            // caller, while the FormatException below is handled.
            var fromProgram = Record.Exception(() => OfflineManager.GetSynchronizeDocumentToOfflineMode(null, null));
            Assert.False(errors.HandleError(fromProgram));

            Assert.True(errors.HandleError(new FormatException("raised outside the program")));
            // Each log line ends with a tab, the log type, a tab and the message. Every further
            // line of a multi-line message starts with a tab.
            ServiceContainer.Resolve<ILocalLogService>().InsertLog(LocalLogType.Default, "first\nsecond");
            string log = File.ReadAllText(FileManager.LogFileName);
            Assert.Contains("\tSilentError\tSystem.FormatException: raised outside the program", log);
            Assert.EndsWith("\tDefault\tfirst\n\tsecond" + Environment.NewLine, log);

            // After a 1 MiB entry and one more write, the earlier entry is found only in the
            // ".old" file and no longer in the current log.
            ServiceContainer.Resolve<ILocalLogService>().InsertLog(LocalLogType.Default, new string('x', 1024 * 1024));
            ServiceContainer.Resolve<ILocalLogService>().InsertLog(LocalLogType.Default, "after");
            Assert.Contains("raised outside the program", File.ReadAllText(FileManager.LogFileName + ".old"));
            Assert.DoesNotContain("raised outside the program", File.ReadAllText(FileManager.LogFileName));
        }

        [Fact]
        public void ProfilerAnswersFromTheOptions()
        {
            // The test changes the shared options object directly, so the finally block puts
            // ProfilerLevel and Debug back for the following tests.
            var options = OptionManager.Options;
            var application = ServiceContainer.Resolve<IApplicationService>();
            try
            {
                // Level 0 turns profiling off even with Debug set, and LogDebug then writes
                // nothing to the debug log.
                options.ProfilerLevel = 0;
                options.Debug = true;
                Assert.False(ProfileService.IsEnabled);
                Assert.False(application.IsProfileLevel(ProfilerLevel.VERBOSE));
                ProfileService.LogDebug("not profiled");

                // Level 1 turns profiling on and accepts the VERBOSE level.
                options.ProfilerLevel = 1;
                Assert.True(ProfileService.IsEnabled);
                Assert.True(application.IsProfileLevel(ProfilerLevel.VERBOSE));
                ProfileService.LogDebug("profiled");

                string debugLog = File.ReadAllText(FileManager.LogDebugFileName);
                // A profiled debug line has "] " just before its message text.
                Assert.Contains("] profiled", debugLog);
                Assert.DoesNotContain("not profiled", debugLog);
            }
            finally
            {
                options.ProfilerLevel = 1;
                options.Debug = false;
            }
        }

        /// <summary>
        /// A SQL Server data source that allows offline use and holds a cached copy of one entry,
        /// selected as the program's current data source.
        /// </summary>
        private static SQLServerConnectionDataSource UseSqlServer(bool autoGoOffline)
        {
            // OfflineMode.Ask and the AutoGoOffline flag decide whether a lost connection switches
            // offline on its own or asks first.
            var source = new SQLServerConnectionDataSource { Name = "Office SQL", AutoGoOffline = autoGoOffline };
            source.Offline.AllowedMode = OfflineMode.Ask;
            // The offline cache file for this engine gets one Connection, giving the offline
            // switch a cached document to open. Its folder is created first so the save has
            // somewhere to write.
            string offlineFile = FileManager.GetOfflineFileName(source.Engine);
            Directory.CreateDirectory(Path.GetDirectoryName(offlineFile));
            SerializationManager.SaveObjectToFile(offlineFile, new[] { new Connection { Name = "Cached" } });
            // Setting the data source through the service makes it the current source that
            // HandleError and OfflineManager act on.
            ServiceContainer.Resolve<IDataSourceService>().DataSource = source;
            return source;
        }

        /// <summary>
        /// A SqlException as the server reports it: SqlClient builds it from its error list, whose
        /// constructors are internal.
        /// </summary>
        private static SqlException Sql(int number, string message)
        {
            // The values go positionally to SqlError's non-public constructor, so their count and
            // types must match it or CreateInstance throws.
            const BindingFlags Internal = BindingFlags.NonPublic | BindingFlags.Instance;
            var error = Activator.CreateInstance(typeof(SqlError), Internal, null, new object[] { number, (byte)0, (byte)16, "server", message, "procedure", 1, null }, null);
            // The true argument lets Activator use the collection's non-public parameterless
            // constructor.
            var list = (SqlErrorCollection)Activator.CreateInstance(typeof(SqlErrorCollection), true);
            typeof(SqlErrorCollection).GetMethod("Add", Internal).Invoke(list, new[] { error });
            // Passing the parameter types picks the CreateException overload that takes the error
            // collection and a string. That overload builds the exception from the listed errors.
            var create = typeof(SqlException).GetMethod("CreateException", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(SqlErrorCollection), typeof(string) });
            return (SqlException)create.Invoke(null, new object[] { list, "16.0" });
        }
    }
}
