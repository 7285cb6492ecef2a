/*
 * Forwards the request to show the pack data source straight to UIService, which does all the
 * work. The class keeps no state, and it adds no checks or results of its own.
 */
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Webkit;
using Daldevel.Resources.Android;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Tools;
using Daldevel.Resources;
using Daldevel.Utils.Android;
using Daldevel.Utils.Zip;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PackDataSourceManager
    {
        public static void ShowPackDataSource()
        {
            UIService.ShowPackDataSource();
        }
    }
}
