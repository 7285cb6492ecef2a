using Android.Runtime;
using Daldevel.RemoteDesktopManager.Managers;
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

            // With no application password the sensitive settings are opened at once; with one,
            // the program starts locked until the user unlocks it.
            ServiceContainer.Resolve<ILockService>().EnsureLockedIfNeeded();

            // The settings as started are written at once, so a first start leaves all four
            // files (the sensitive one only when it is open).
            OptionManager.SaveAllOptions();
        }

        public override void OnTerminate()
        {
            Application.Shutdown();

            base.OnTerminate();
        }
    }
}
