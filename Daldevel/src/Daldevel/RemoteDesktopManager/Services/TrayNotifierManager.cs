/*
 * Reports status to the user through Android toasts; Initialize and NotifyTrial perform no work.
 */
using Android.Graphics;
using Android.Media;
using Android.Widget;
using Daldevel.Drawing;
using Daldevel.Utils.Android;
using Image = Daldevel.Drawing.Image;

namespace Daldevel.RemoteDesktopManager.Services
{
    public static class TrayNotifierManager
    {
        public static void Initialize()
        {
        }

        public static void NotifyTrial()
        {
        }

        public static void ShowStatusToolTip(string title, string message, Image image, bool isCredentials = false)
        {
            // Only the message text is shown, as a long toast.
            UIUtils.ShowToast(message, ToastLength.Long);

        }
    }
}
