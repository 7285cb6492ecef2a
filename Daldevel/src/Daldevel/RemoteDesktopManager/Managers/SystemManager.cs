using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.Net;
using Core;
using Core.Managers;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SystemManager
    {
        private static string assemblyCompany;
        private static string assemblyCopyright;
        private static string assemblyProduct;
        private static string assemblyVersion;
        private static Process process;

        public static bool IsDeveloperMode
        {
            get { return IsDevelopmentComputer; }
        }

        public static bool IsDevelopmentComputer
        {
            get { return OptionManager.Options.Debug; }
        }

        /// <summary>
        /// Reads the Android package version name. Returns empty when the package manager, package
        /// name or package info is missing.
        /// </summary>
        private static string GetAssemblyVersionString()
        {
            if (Daldevel.Utils.Android.ApplicationUtils.GetApplicationContext().PackageManager != null && global::Android.App.Application.Context.ApplicationInfo.PackageName != null)
            {
                PackageInfo pInfo = Daldevel.Utils.Android.ApplicationUtils.GetApplicationContext().PackageManager.GetPackageInfo(global::Android.App.Application.Context.ApplicationInfo.PackageName, 0);
                if (pInfo != null)
                {
                    return pInfo.VersionName;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Allow access to internet,
        /// use this to to check before any internet access
        /// </summary>
        public static bool AllowInternetAccess
        {
            // All three must hold: the user option, the policy, and actual connectivity.
            get { return !OptionManager.Options.NoInternetConnection && !PolicyManager.Policy.NoInternetConnection && IsInternetConnected; }
        }

        /// <summary>
        /// Gets the name of the AssemblyCompany attribute for the application.
        /// </summary>
        /// <value>The name of the AssemblyCompany attribute for the application.</value>
        public static string AssemblyCompany
        {
            get
            {
                if (assemblyCompany == null)
                {
                    // Each attribute is cached after the first read, an empty string included, so
                    // the reflection runs only once per process.
                    Object[] attributes = Assembly.GetEntryAssembly().
                        GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                    if (attributes.Length == 0)
                        assemblyCompany = String.Empty;
                    else
                        assemblyCompany = ((AssemblyCompanyAttribute)attributes[0]).Company;
                }
                return assemblyCompany;
            }
        }

        /// <summary>
        /// Gets the name of the AssemblyCopyright attribute for the application.
        /// </summary>
        /// <value>The name of the AssemblyCopyright attribute for the application.</value>
        public static string AssemblyCopyright
        {
            get
            {
                if (assemblyCopyright == null)
                {
                    Object[] attributes = Assembly.GetEntryAssembly().
                        GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                    if (attributes.Length == 0)
                        assemblyCopyright = String.Empty;
                    else
                        assemblyCopyright = ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
                }
                return assemblyCopyright;
            }
        }

        /// <summary>
        /// Gets the path for the executable file that started the application, not including the executable name.
        /// </summary>
        /// <value>The path for the executable file that started the application, not including the executable name.</value>
        public static string AssemblyExecutingDirectory
        {
            get
            {
                String location = AssemblyExecutingLocation;
                if (String.IsNullOrEmpty(location))
                    return String.Empty;

                return Path.GetDirectoryName(location);
            }
        }

        /// <summary>
        /// Gets the location of the executing assembly, falling back to the executable path and then to the entry assembly.
        /// </summary>
        public static string AssemblyExecutingLocation
        {
            // Each fallback is tried only when the previous one is null or empty, so the result
            // can still be empty.
            get
            {
                String location = Assembly.GetExecutingAssembly().Location;
                if (String.IsNullOrEmpty(location))
                    location = FileManager.ExecutablePath;

                if (String.IsNullOrEmpty(location))
                    location = Assembly.GetEntryAssembly().Location;

                return location;
            }
        }


        /// <summary>
        /// Gets the name of the AssemblyProduct attribute for the application.
        /// </summary>
        /// <value>The name of the AssemblyProduct attribute for the application.</value>
        public static string AssemblyProduct
        {
            get
            {
                if (assemblyProduct == null)
                {
                    Object[] attributes = Assembly.GetEntryAssembly().
                        GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                    if (attributes.Length == 0)
                        assemblyProduct = String.Empty;
                    else
                        assemblyProduct = ((AssemblyProductAttribute)attributes[0]).Product;
                }
                return assemblyProduct;
            }
        }

        /// <summary>
        /// Gets the version name of the application package.
        /// </summary>
        public static string AssemblyVersion
        {
            get
            {
                // Cached on first use; an empty result is cached too and is never retried.
                if (assemblyVersion == null)
                    assemblyVersion = GetAssemblyVersionString();

                return assemblyVersion;
            }
        }

        /// <summary>
        /// Gets the current memory usage of the application in megabytes.
        /// </summary>
        public static int CurrentMemoryUsage
        {
            // Managed heap only, without forcing a collection, in whole MiB: 5,000,000 bytes /
            // 1048576 gives 4.
            get { return (int)(GC.GetTotalMemory(false) / 1048576); }
        }

        /// <summary>
        /// Gets the name of the directory holding the runtime's core library.
        /// </summary>
        /// <value>The version of the .NET framework.</value>
        public static string DotNetRunTime
        {
            // The parent directory name of the core library's location, for example
            // ".../shared/App/8.0.1/System.Private.CoreLib.dll" gives "8.0.1". An empty location
            // gives empty.
            get { return Path.GetFileName(Path.GetDirectoryName(typeof(object).Assembly.Location)); }
        }

        /// <summary>
        /// Gets a label indicating which version of the .NET framework is installed.
        /// </summary>
        /// <value>The .NET version label.</value>
        public static string DotNetRunTimeLabel
        {
            get { return String.Format(UIResources.lblDotNetVersion, DotNetRunTime); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is internet connected.
        /// </summary>
        [Obsolete("Don't call directly, use SystemManager.AllowInternetAccess")]
        public static bool IsInternetConnected
        {
            get { return ApplicationService.IsInternetConnected; }
        }

        /// <summary>
        /// Gets the current process.
        /// </summary>
        public static Process Process
        {
            get
            {
                // Cached on first access, so later calls return the same Process object.
                if (process == null)
                    process = Process.GetCurrentProcess();
                return process;
            }
        }

        /// <summary>
        /// Gets "64-bit" when the application is not running as 32-bit, otherwise an empty string.
        /// </summary>
        /// <value>64-bit text or empty.</value>
        public static string RunningArchitectureBit
        {
            get
            {
                // Any process not running as 32-bit reports "64-bit".
                return SystemUtils.RunningInX86 ? string.Empty : "64-bit";
            }
        }
    }
}
