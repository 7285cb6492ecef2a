/*
 * Reports system and device facts. Most values forward to SystemManager, while the device checks
 * and OSInfo read Android.OS.Build directly. IsSupportedOS is fixed at true.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using System.Diagnostics;
    using Daldevel.RemoteDesktopManager.Managers;

    public class SystemService : ISystemService
    {
        public bool AllowInternetAccess  => SystemManager.AllowInternetAccess;
        public string AssemblyCompany => SystemManager.AssemblyCompany;
        public string AssemblyVersion => SystemManager.AssemblyVersion;
        public int CurrentMemoryUsage => SystemManager.CurrentMemoryUsage;
        public string DotNetRunTime => SystemManager.DotNetRunTime;
        /// <summary>
        /// The brand check ignores case, so "AMAZON" and "amazon" both match.
        /// </summary>
        public bool IsAmazonDevice => Android.OS.Build.Brand.Equals("Amazon", System.StringComparison.OrdinalIgnoreCase);
        public bool IsDevelopmentComputer => SystemManager.IsDevelopmentComputer;
        public bool IsInternetConnected => SystemManager.IsInternetConnected;
        public bool IsSupportedOS => true;
        /// <summary>
        /// Full-screen terminal support depends only on the brand being "samsung", compared
        /// ignoring case.
        /// </summary>
        public bool IsTerminalFullScreenSupported => Android.OS.Build.Brand.Equals("samsung", System.StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// Defined as the inverse of IsAmazonDevice, so only Amazon-branded devices report false.
        /// </summary>
        public bool IsThreeFingerTouchSupported => !IsAmazonDevice;
        /// <summary>
        /// For brand "Google", model "Pixel", release "14" and SdkInt 34, this yields "Google Pixel
        /// (Android 14 - API 34)". SdkInt is an enum, so it is cast to int to print the number.
        /// </summary>
        public string OSInfo => $"{Android.OS.Build.Brand} {Android.OS.Build.Model} (Android {Android.OS.Build.VERSION.Release} - API {(int)Android.OS.Build.VERSION.SdkInt})";
        public Process Process => SystemManager.Process;
        public string RunningArchitectureBit => SystemManager.RunningArchitectureBit;
        public string ServiceName => "SystemService";
    }
}
