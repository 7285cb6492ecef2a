// Stand-in for the Android host: the window manager and a single 60 Hz display.
using Android.Util;

namespace Android.Views
{
    public interface IWindowManager
    {
        Display DefaultDisplay { get; }

        WindowMetrics CurrentWindowMetrics { get; }
    }

    internal class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();

        public WindowMetrics CurrentWindowMetrics => new WindowMetrics(DefaultDisplay);
    }

    public class WindowMetrics : Java.Lang.Object
    {
        internal WindowMetrics(Display display)
        {
            var metrics = new DisplayMetrics();
            display.GetMetrics(metrics);
            Bounds = new Graphics.Rect(0, 0, metrics.WidthPixels, metrics.HeightPixels);
        }

        public Graphics.Rect Bounds { get; }
    }

    public class Display : Java.Lang.Object
    {
        public float RefreshRate => 60f;

        public Mode[] GetSupportedModes() => new[] { new Mode(RefreshRate) };

        public void GetMetrics(DisplayMetrics outMetrics)
        {
            // Without an application context the metrics come out as 0 by 0 pixels at density 1,
            // where Android reports the physical display.
            var metrics = App.Application.Context?.Resources.DisplayMetrics ?? new DisplayMetrics();
            outMetrics.Density = metrics.Density;
            outMetrics.WidthPixels = metrics.WidthPixels;
            outMetrics.HeightPixels = metrics.HeightPixels;
        }

        public class Mode : Java.Lang.Object
        {
            public Mode(float refreshRate)
            {
                RefreshRate = refreshRate;
            }

            public float RefreshRate { get; }
        }
    }
}
