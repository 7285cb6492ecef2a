using Android.OS;
using AndroidX.Fragment.App;
using Daldevel.Utils.Android;

namespace Daldevel.RemoteDesktopManager.Droid
{
    /// <summary>
    /// The launcher activity: while it lives, the program's prompts, toasts and links go through it,
    /// and the user interface counts as up.
    /// </summary>
    public class MainActivity : FragmentActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ApplicationUtils.SetCurrentActivity(this);
            Kernel.UIService.Initialized = true;
        }

        protected override void OnDestroy()
        {
            ApplicationUtils.SetCurrentActivity(null);

            base.OnDestroy();
        }
    }
}
