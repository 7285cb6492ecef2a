/*
 * Tests standalone helpers: the install ID, Bundle accessors, colors, density conversion, an LRU
 * cache, file encoding and names, sorted insertion, user and drive text, and number bounds. Only
 * the tests that use TestHost.Context start the program, and they share its context.
 */
using Android.OS;
using Daldevel.Utils;
using Daldevel.Utils.Android;
using System.Text;
using FileUtils = Daldevel.Utils.Android.FileUtils;
using Xunit;

namespace Daldevel.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void InstallIdIsMadeOnceAndKeptInSharedPreferences()
        {
            // The ID is looked up in the same preferences file the helper writes to, under its
            // literal key.
            var preferences = TestHost.Context.GetSharedPreferences(SharedPreferencesUtils.UTILS_PREFERENCES, global::Android.Content.FileCreationMode.Private);

            // The first read makes and stores a GUID. The second read must return the same value,
            // and MachineName includes it.
            string id = ApplicationUtils.ApplicationInstallUniqueID;

            Assert.True(Guid.TryParse(id, out _));
            Assert.Equal(id, preferences.GetString("PREF_APPLICATION_INSTALL_UNIQUE_ID", null));
            Assert.Equal(id, ApplicationUtils.ApplicationInstallUniqueID);
            Assert.Contains("Install ID: " + id, EnvironmentUtils.MachineName);
        }

        [Fact]
        public void BundleValuesComeBackOrFallToTheirDefaults()
        {
            var bundle = new Bundle();
            bundle.PutEnum("mode", DayOfWeek.Friday);
            bundle.PutString("text", "value");
            bundle.PutString("bad", "NotADay");

            Assert.Equal(DayOfWeek.Friday, bundle.GetEnum<DayOfWeek>("mode"));
            Assert.Equal("value", bundle.GetStringSafe("text"));
            // The Safe getters return the given default when the stored text is not an enum name
            // or the key is missing. They even return it when the bundle itself is null.
            Assert.Equal(DayOfWeek.Monday, bundle.GetEnumSafe("bad", DayOfWeek.Monday));
            Assert.Equal("fallback", bundle.GetStringSafe("missing", "fallback"));
            Assert.True(bundle.GetBooleanSafe("missing", true));
            Assert.Equal(7, ((Bundle)null).GetIntSafe("text", 7));
        }

        [Fact]
        public void ColorListIsKeyedByHexAndSortedByHueSaturationBrightness()
        {
            var colors = ColorUtils.GetColorList();

            // Each key is "#" followed by the color's R, G and B in two-digit uppercase hex.
            Assert.All(colors, pair => Assert.Equal(pair.Key, $"#{pair.Value.R:X2}{pair.Value.G:X2}{pair.Value.B:X2}"));
            // Colors must rise by hue, and equal hues must rise by saturation.
            for (int i = 1; i < colors.Count; i++)
            {
                var previous = colors[i - 1].Value;
                var current = colors[i].Value;
                Assert.True(previous.GetHue() <= current.GetHue());
                if (previous.GetHue() == current.GetHue())
                {
                    Assert.True(previous.GetSaturation() <= current.GetSaturation());
                }
            }

            Assert.True(ColorUtils.IsLightColor(global::Android.Graphics.Color.Yellow));
            Assert.False(ColorUtils.IsLightColor(global::Android.Graphics.Color.Lime));
        }

        [Fact]
        public void DipAndPixelsConvertWithTheScreenDensity()
        {
            // Setting the density on the shared context changes it for later tests too. At 2: 10.5
            // × 2 = 21 pixels and 25 / 2 = 12.5 dp.
            TestHost.Context.Resources.DisplayMetrics.Density = 2f;

            Assert.Equal(21, UIUtils.ConvertDPToPixels(10.5f));
            Assert.Equal(12.5f, UIUtils.ConvertPixelsToDP(25));
            Assert.True(TestHost.Context.IsPhone());
        }

        [Fact]
        public void LruCacheEvictsTheLeastRecentlyUsedBySize()
        {
            // The cache's capacity of 10 counts sizes, not items. Adding a and b uses 4 + 4 = 8,
            // and reading a makes it the most recently used.
            var cache = new LruCache<string, int>(10);
            cache.Add("a", 1, 4);
            cache.Add("b", 2, 4);
            Assert.True(cache.TryGetValue("a", out _));

            // Adding c would reach 12, which is over 10, so b, the least recently used, is
            // evicted.
            cache.Add("c", 3, 4);

            Assert.False(cache.TryGetValue("b", out _));
            Assert.True(cache.TryGetValue("a", out int a));
            Assert.Equal(1, a);
            Assert.True(cache.TryGetValue("c", out _));

            // An item larger than the whole capacity is still kept, and a is evicted to make room
            // for it.
            cache.Add("huge", 4, 50);
            Assert.False(cache.TryGetValue("a", out _));
            Assert.True(cache.TryGetValue("huge", out _));
        }

        [Fact]
        public void FileEncodingIsSniffedFromTheByteOrderMark()
        {
            string folder = Directory.CreateTempSubdirectory("daldevel-enc").FullName;
            string unicode = Path.Combine(folder, "u.txt");
            string plain = Path.Combine(folder, "p.txt");
            // WriteAllText with Encoding.Unicode writes a UTF-16 byte order mark. The ASCII file
            // has none and reads as Encoding.Default, and a missing file gives null.
            File.WriteAllText(unicode, "text", Encoding.Unicode);
            File.WriteAllBytes(plain, Encoding.ASCII.GetBytes("text"));

            Assert.Equal(Encoding.Unicode, FileUtils.GetFileEncoding(unicode));
            Assert.Equal(Encoding.Default, FileUtils.GetFileEncoding(plain));
            Assert.Null(FileUtils.GetFileEncoding(Path.Combine(folder, "none.txt")));
            Assert.Equal("text", FileUtils.ReadAllText(unicode, Encoding.Unicode));
        }

        [Fact]
        public void FileNamesAndPathsFollowTheirRules()
        {
            Assert.True(FileUtils.IsValidFileName("report.txt"));
            // A name with a path separator or an empty name is invalid. A null path becomes "/".
            Assert.False(FileUtils.IsValidFileName("a/b.txt"));
            Assert.False(FileUtils.IsValidFileName(""));
            Assert.Equal(".txt", FileUtils.GetExtension("a.txt"));
            Assert.Equal("/", FileUtils.IncludeStartingSlash(null));
            Assert.Equal("/data", FileUtils.IncludeStartingSlash("data"));
        }

        [Fact]
        public void SortedInsertKeepsTheListSorted()
        {
            var list = new List<int> { 1, 3, 5, 7 };

            // The list stays in ascending order even when an item goes before the first element or
            // after the last.
            list.InsertIntoSortedList(4, (x, y) => x.CompareTo(y));
            list.InsertIntoSortedList(0, (x, y) => x.CompareTo(y));
            list.InsertIntoSortedList(9, (x, y) => x.CompareTo(y));

            Assert.Equal(new[] { 0, 1, 3, 4, 5, 7, 9 }, list);
        }

        [Fact]
        public void DomainAndDriveAreTakenFromTheirText()
        {
            // The domain is the part before the backslash, or an empty string without one.
            Assert.Equal("CORP", SystemUtils.GetDomainFromUserName(@"CORP\jdoe"));
            Assert.Equal(string.Empty, SystemUtils.GetDomainFromUserName("jdoe"));
            // The drive letter comes back in upper case, and the first "X:" in the text is used.
            Assert.Equal("C", SystemUtils.GetDriveLetter("c:\\x"));
            Assert.Equal("D", SystemUtils.GetDriveLetter("Disk (D:) and E:"));
        }

        [Fact]
        public void NumbersAreKeptWithinBounds()
        {
            // Values outside the range are clamped to its nearest end, and parsing "-3" gives 0.
            Assert.Equal(10, MathUtils.EnforceBounds(42, 0, 10));
            Assert.Equal(5, MathUtils.ParseIntWithinRange("5", 0, 10));
            Assert.Equal(0, MathUtils.ParseIntWithinRange("-3", 0, 10));
        }
    }
}
