using System.Collections.Concurrent;
using Android.Content;
using Android.Runtime;
using Core.Mobile.StateMachines.PowerShellStateMachine;
using Core.Mobile.ViewModels;
using Daldevel.NetworkManagement.WinRM;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Services.Android.Helpers;
using Services.Android.Objects;

namespace Daldevel.RemoteDesktopManager.Droid
{
    /// <summary>
    /// The application object the Android host creates when the program starts: it sets the
    /// program's services going and hands the host's client to them.
    /// </summary>
    public class MainApplication : global::Android.App.Application
    {
        private readonly ConcurrentDictionary<ConnectionResult, PowerShellSM> consoles = new ConcurrentDictionary<ConnectionResult, PowerShellSM>();

        private IDisposable connectionOperations;

        public MainApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public AndroidClient Client { get; private set; }

        /// <summary>
        /// The PowerShell console of each PowerShell session open, by session.
        /// </summary>
        public IReadOnlyDictionary<ConnectionResult, PowerShellSM> Consoles => consoles;

        public override void OnCreate()
        {
            base.OnCreate();

            Application.Initialise();
            ServiceInitializer.Initialize();

            Client = new AndroidClient();
            Application.PushClient(Client);
            Application.Run();
            Application.Tick += SyncTypeManager.Tick;
            Application.Tick += ServiceContainer.Resolve<IDataSourceService>().Tick;
            SyncTypeManager.TimerForceRefresh.Start();

            BroadcastManagerHelper.RegisterReceiver(out connectionOperations, new GenericBroadcastReceiverV2 { BroadcastReceiverAction = OnConnectionOperation },
                OpenedConnectionManager.BroadcastCategoryConnectionOperation, OpenedConnectionManager.BroadcastActionConnectionOpened, OpenedConnectionManager.BroadcastActionConnectionClosed);

            // With no application password the sensitive settings are opened at once; with one,
            // the program starts locked until the user unlocks it.
            ServiceContainer.Resolve<ILockService>().EnsureLockedIfNeeded();

            // The settings as started are written at once, so a first start leaves all four
            // files (the sensitive one only when it is open).
            OptionManager.SaveAllOptions();
        }

        public override void OnTerminate()
        {
            BroadcastManagerHelper.UnregisterReceiver(connectionOperations);
            SyncTypeManager.TimerForceRefresh.Stop();
            Application.Tick -= SyncTypeManager.Tick;
            Application.Tick -= ServiceContainer.Resolve<IDataSourceService>().Tick;
            Application.Shutdown();

            base.OnTerminate();
        }

        /// <summary>
        /// A PowerShell session opened gets its console over WinRM to the entry's host, as the
        /// entry's user; a session closed ends its console as disconnected.
        /// </summary>
        private void OnConnectionOperation(Intent intent)
        {
            foreach (var session in OpenedConnectionManager.ConnectionWatchers.Select(w => w.ConnectionResult)
                         .Where(r => r.ConnectionType == ConnectionType.PowerShell && !r.IsClosed && !consoles.ContainsKey(r)))
            {
                var connection = session.Connection;
                var console = new PowerShellSM(new PowerShellRemoteConsoleSessionViewModel(new WinRMConnection(connection.Host, connection.HostUserName, connection.HostPassword)));
                consoles[session] = console;
                console.StartStateMachine();
            }

            foreach (var session in consoles.Keys.Where(r => r.IsClosed))
            {
                if (consoles.TryRemove(session, out var console))
                {
                    console.ErrorState.ErrorReason = ErrorReason.Disconnect;
                    console.ChangeState(console.ErrorState);
                }
            }
        }
    }
}
