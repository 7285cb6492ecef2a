/*
 * Checks what the fixture's start leaves behind: both services resolve, the fixture's client is
 * the active one, the configuration file exists in the data folder, the started activity is
 * current and the UI service is initialised.
 */
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests
{
    [Collection("Program")]
    public class StartTests
    {
        private readonly ProgramFixture program;

        public StartTests(ProgramFixture program)
        {
            this.program = program;
        }

        [Fact]
        public void StartRegistersTheServicesAndPushesTheClient()
        {
            Assert.NotNull(ServiceContainer.Resolve<ILockService>());
            Assert.NotNull(ServiceContainer.Resolve<IOptionService>());
            Assert.Same(program.Application.Client, Daldevel.RemoteDesktopManager.Application.ActiveClient);
            Assert.True(File.Exists(Path.Combine(program.DataFolder, "RemoteDesktopManager.cfg")));
            Assert.Same(TestHost.Started.Activity, Daldevel.Utils.Android.ApplicationUtils.CurrentFragmentActivity);
            Assert.True(Daldevel.RemoteDesktopManager.Kernel.UIService.Initialized);
        }
    }
}
