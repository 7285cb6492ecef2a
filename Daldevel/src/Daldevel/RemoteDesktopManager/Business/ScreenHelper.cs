using System.Drawing;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The screen a session opens on, in pixels.
    /// </summary>
    public static class ScreenHelper
    {
        /// <summary>
        /// The status bar height in density-independent pixels; it is the part of the screen that
        /// is not work area.
        /// </summary>
        private const int StatusBarHeightDp = 24;

        /// <summary>
        /// The screen of the display monitor setting (a monitor number). The device has one display, so every
        /// setting gives it.
        /// </summary>
        public static ScreenInfo GetDestinationScreen(int displayMonitor)
        {
            var metrics = global::Android.App.Application.Context.Resources.DisplayMetrics;
            var bounds = new Rectangle(0, 0, metrics.WidthPixels, metrics.HeightPixels);
            int statusBar = (int)Math.Round(StatusBarHeightDp * metrics.Density);
            var workingArea = new Rectangle(0, statusBar, bounds.Width, Math.Max(0, bounds.Height - statusBar));
            return new ScreenInfo(bounds, workingArea, 0);
        }
    }

    /// <summary>
    /// A screen's bounds, its work area and the height of a window caption on it.
    /// </summary>
    public class ScreenInfo
    {
        public ScreenInfo(Rectangle bounds, Rectangle workingArea, int captionHeight)
        {
            Bounds = bounds;
            WorkingArea = workingArea;
            CaptionHeight = captionHeight;
        }

        public Rectangle Bounds { get; }

        /// <summary>
        /// Windows on the device have no caption, so this is 0 there.
        /// </summary>
        public int CaptionHeight { get; }

        public Rectangle WorkingArea { get; }
    }
}
