namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>Turns sizes in logical units (dp) into pixels for the screen's density.</summary>
    public static class DpiManager
    {
        /// <summary>The density Android counts one pixel per logical unit at.</summary>
        public const int BaselineDpi = 160;

        /// <summary>
        /// The size in pixels at the given DPI, else at the device's display density; 32 at
        /// 320 dpi gives 64.
        /// </summary>
        public static int ScaleSize(int size, int? deviceDPI = null)
        {
            float scale = deviceDPI.HasValue && deviceDPI.Value > 0
                ? deviceDPI.Value / (float)BaselineDpi
                : global::Android.App.Application.Context?.Resources?.DisplayMetrics?.Density ?? 1f;
            return (int)Math.Round(size * scale, MidpointRounding.AwayFromZero);
        }
    }
}
