using Android.OS;
using AndroidX.Fragment.App;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils.Android;

namespace Daldevel.RemoteDesktopManager.Droid
{
    /// <summary>
    /// The launcher activity: while it lives, the program's prompts, toasts and links go through it,
    /// and the user interface counts as up. A program that starts locked shows its lock screen first;
    /// once it is open, the vault the settings name is opened.
    /// </summary>
    public class MainActivity : FragmentActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ApplicationUtils.SetCurrentActivity(this);
            Kernel.UIService.Initialized = true;

            var lockService = ServiceContainer.Resolve<ILockService>();
            if (lockService.IsLocked)
            {
                Kernel.UIService.LockUI();
            }

            if (!lockService.IsLocked)
            {
                OpenStartDataSource();
            }
        }

        protected override void OnDestroy()
        {
            ApplicationUtils.SetCurrentActivity(null);

            base.OnDestroy();
        }

        /// <summary>
        /// The last vault used when the settings say to reopen it and it still exists, else the
        /// default one; none when no vault is configured.
        /// </summary>
        private static void OpenStartDataSource()
        {
            var options = OptionManager.Options;
            var dataSource = (options.ReOpenLastDatasource ? DataSourceManager.GetConnectionDataSource(options.LastDataSourceGuid) : null) ?? DataSourceManager.GetDefaultDataSource();
            if (dataSource == null)
            {
                return;
            }

            DataSourceManager.InvokeDataSourceChanging(ConnectionManager.DataSource, dataSource);
            DataSourceManager.SelectDataSource(dataSource.ID);
            DataSourceManager.InvokeDataSourceChanged(dataSource);
        }
    }
}
