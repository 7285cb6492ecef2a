using Android.Runtime;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Droid
{
    /// <summary>
    /// The application object the Android host creates when the program starts: it sets the
    /// program's services going and hands the host's client to them.
    /// </summary>
    public class MainApplication : global::Android.App.Application
    {
        public MainApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AndroidClient Client { get; private set; }

        public override void OnCreate()
        {
            base.OnCreate();

            Application.Initialise();
            ServiceInitializer.Initialize();

            Client = new AndroidClient();
            Application.PushClient(Client);
            Application.Run();
        }

        public override void OnTerminate()
        {
            Application.Shutdown();

            base.OnTerminate();
        }
    }
}
