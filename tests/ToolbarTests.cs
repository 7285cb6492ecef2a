/*
 * Checks every toolbar configuration the same way, each fetched by reflection from its static
 * Instance. Saving an empty layout brings back the seeded defaults. Saving one moved button keeps
 * only that button, and the change survives a reload of the options. A final empty save leaves the
 * defaults in place for later tests.
 */
using Core.Mobile.Android.ToolbarConfiguration;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Managers;
using Services.Android.Options;
using Xunit;

namespace Daldevel.Tests
{
    [Collection("Program")]
    public class ToolbarTests
    {
        public ToolbarTests(ProgramFixture program)
        {
        }

        /// <summary>
        /// Each configuration name comes with the number of default buttons it is expected to seed.
        /// </summary>
        public static TheoryData<string, int> Configurations => new TheoryData<string, int>
        {
            { nameof(ARDToolbarConfiguration), 18 },
            { nameof(RDPToolbarConfiguration), 16 },
            { nameof(VNCToolbarConfiguration), 17 },
            { nameof(PowershellToolbarConfiguration), 32 },
            { nameof(SSHToolbarConfiguration), 32 },
            { nameof(TelnetToolbarConfiguration), 32 },
        };

        [Theory]
        [MemberData(nameof(Configurations))]
        public void LayoutIsSeededSavedReloadedAndReset(string name, int defaultCount)
        {
            // The type name is built from the namespace and the class name, and "Instance" is read
            // as a static property.
            var configuration = (BaseToolbarConfiguration)typeof(BaseToolbarConfiguration).Assembly
                .GetType("Core.Mobile.Android.ToolbarConfiguration." + name).GetProperty("Instance").GetValue(null);
            // An empty save first means the load below returns the defaults, whatever earlier
            // tests stored.
            configuration.SaveConfiguration(new Dictionary<ToolbarButtonType, ToolbarItem>());

            var defaults = configuration.LoadConfiguration();
            Assert.Equal(defaultCount, defaults.Count);

            var button = defaults.Keys.First();
            // The clone is moved so the default item itself is not changed.
            var moved = (ToolbarItem)defaults[button].Clone();
            moved.Position = new Position(3, 4);
            configuration.SaveConfiguration(new Dictionary<ToolbarButtonType, ToolbarItem> { { button, moved } });
            // Reloading the options shows the layout was stored, not just held in memory.
            OptionManager.LoadOptions();

            var reloaded = configuration.LoadConfiguration();
            Assert.Equal(button, Assert.Single(reloaded).Key);
            Assert.Equal(3, reloaded[button].Position.Row);
            Assert.Equal(4, reloaded[button].Position.Column);

            configuration.SaveConfiguration(reloaded);
            OptionManager.LoadOptions();
            Assert.Single(configuration.LoadConfiguration());

            configuration.SaveConfiguration(new Dictionary<ToolbarButtonType, ToolbarItem>());
            Assert.Equal(defaultCount, configuration.LoadConfiguration().Count);
        }
    }
}
