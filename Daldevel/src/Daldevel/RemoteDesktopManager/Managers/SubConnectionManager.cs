/*
 * Decides whether sub connections may be created by combining the data source's AllowSubConnection
 * setting with the user option that hides sub connection creation.
 */
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Resources;
using Daldevel.Resources.Android;
using Daldevel.Utils;
using Daldevel.Utils.Android;
using System.Net.Http;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SubConnectionManager
    {
        public static bool IsSupported(ConnectionEngine engine = null)
        {
            // When no engine is given, the current data source engine is used.
            if (engine == null)
            {
                engine = EngineCurrencyManager.DataSourceEngine;
            }

            // Only Disabled forces false; Auto, Enabled and any other value all defer to the
            // HideCreateSubConnection option.
            switch (engine.DataSourceSettings.AllowSubConnection)
            {
                case DefaultBoolean.Auto:
                    return !OptionManager.Options.HideCreateSubConnection;

                case DefaultBoolean.Disabled:
                    return false;

                case DefaultBoolean.Enabled:
                default:
                    return !OptionManager.Options.HideCreateSubConnection;
            }
        }
    }
}
