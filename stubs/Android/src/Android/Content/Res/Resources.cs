// Stand-in for the Android host: the resources of a context, with the metrics of a plain phone screen.
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { Density = 2f, WidthPixels = 1080, HeightPixels = 2340 };

        public Configuration Configuration { get; } = new Configuration { SmallestScreenWidthDp = 411 };
    }

    public class Configuration : Java.Lang.Object
    {
        public int SmallestScreenWidthDp { get; set; }
    }
}
