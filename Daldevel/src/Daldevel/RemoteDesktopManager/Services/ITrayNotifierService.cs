using System;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="TrayNotifierService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ITrayNotifierService : IService
    {
        void NotifyTrial();
        void ShowStatusToolTip(string title, String message, Image? image, bool isCredentials = false);
    }
}
