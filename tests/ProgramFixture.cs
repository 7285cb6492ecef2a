using Android.Runtime;
using Daldevel.RemoteDesktopManager.Droid;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// Starts the program once as the Android host does (MainApplication.OnCreate over the test
    /// context's data folder) for every test of the "Program" collection, and terminates it after.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public ProgramFixture()
        {
            DataFolder = TestHost.Context.FilesDir.AbsolutePath;
            Application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            Application.OnCreate();
        }

        public MainApplication Application { get; }

        public string DataFolder { get; }

        public void Dispose()
        {
            Application.OnTerminate();
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
