// Stand-in for the Android host: screen metrics and dimension conversion.
namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1f;

        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            // Units other than Dip pass through unchanged, while Android returns 0 for a unit it
            // does not know.
            return unit == ComplexUnitType.Dip ? value * metrics.Density : value;
        }
    }
}
