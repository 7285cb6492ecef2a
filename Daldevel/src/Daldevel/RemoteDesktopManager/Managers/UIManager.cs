using System.Windows.Forms;
using Android.Widget;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The managers' messages and questions, shown through UIService (the host's dialogs).
    /// </summary>
    public static class UIManager
    {
        /// <summary>
        /// How sessions are shown; on Android they are always embedded in the application.
        /// </summary>
        public static ViewMode ViewMode { get; set; } = ViewMode.Embedded;

        public static IMainForm FrmMain => UIService.FrmMain;

        /// <summary>
        /// Whether the host's user interface is up.
        /// </summary>
        public static bool MainFormCreated => UIService.Initialized;

        /// <summary>
        /// The message of the work in progress, null when none.
        /// </summary>
        public static string WaitProgressMessage { get; private set; }

        public static void ShowErrorMessage(string message, bool modal = true) => UIService.ShowErrorMessage(message, modal);

        public static void ShowWarningMessage(string message) => UIService.ShowWarningMessage(message);

        public static void ShowMessage(string message) => UIService.ShowMessage(message);

        public static bool ShowConfirmationMessage(string message) => UIService.ShowConfirmationMessage(message);

        public static DialogResult ShowYesNoCancelMessage(Image image, string message, string yesText, string noText) => UIService.ShowYesNoCancelMessage(image, message, yesText, noText);

        public static DialogResult ShowYesNoWarningMessage(string message) => UIService.ShowYesNoQuestionMessage(message);

        public static DialogResult ShowOKCancelWarningMessage(string message) => UIService.ShowQuestionMessage(message, UIResources.butOk, UIResources.lblCancel);

        /// <summary>
        /// Tells the user the data source cannot be reached and, with offerOffline, asks whether
        /// to go offline; true when they chose to. Nothing is asked while the prompt is disabled.
        /// </summary>
        public static bool ShowGoOfflinePrompt(BaseConnectionDataSource dataSource, Exception exception, string message, bool offerOffline)
        {
            if (UIService.DisablePromptGoOffline)
            {
                return false;
            }

            return UIService.ShowUnableToConnectToDataSource(dataSource, exception, message, offerOffline) == DialogResult.Yes;
        }

        public static void ShowExpiredSubscriptionMessage()
        {
            UIService.ShowErrorMessage("The subscription of this data source has expired. Renew it to add or import entries.");
        }

        /// <summary>
        /// Tells the user that work is under way, until HideWaitProgress.
        /// </summary>
        public static void ShowWaitProgress(string message)
        {
            WaitProgressMessage = message;
            ThreadManager.Invoke(() => Toast.MakeText(global::Android.App.Application.Context, message, ToastLength.Short).Show(), false);
        }

        public static void HideWaitProgress()
        {
            WaitProgressMessage = null;
        }
    }
}
