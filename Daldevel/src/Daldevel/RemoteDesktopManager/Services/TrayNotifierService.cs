/*
 * Exposes the tray notifier as a service, handing trial notices and status tooltips to the static
 * TrayNotifierManager. Nothing is displayed or stored by this class itself.
 */
using System;

using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TrayNotifierService : ITrayNotifierService
    {
        #region ITrayNotifierService Implementation

        [JsonRpcName("notifytrial")]
        public void NotifyTrial()
        {
            TrayNotifierManager.NotifyTrial();
        }

        [JsonRpcName("showStatusTooltip")]
        public void ShowStatusToolTip(string title, String message, Image? image, bool isCredentials = false)
        {
             TrayNotifierManager.ShowStatusToolTip(title, message, image, isCredentials);
        }


        #endregion
        public string ServiceName => "TrayNotifierService";
    }
}
