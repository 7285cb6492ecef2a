using Daldevel.RemoteDesktopManager.Droid;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// The program started by the host example for every test of the "Program" collection, and
    /// stopped after.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public ProgramFixture()
        {
            DataFolder = TestHost.Context.FilesDir.AbsolutePath;
            Application = TestHost.Started.Application;
        }

        public MainApplication Application { get; }

        public string DataFolder { get; }

        public void Dispose()
        {
            Program.Stop(Application, TestHost.Started.Activity);
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
