// Stand-in for the maker's Daldevel.Drawing library: a colour as a nullable reference value with ARGB arithmetic.
namespace Daldevel.Drawing
{
    /// <summary>
    /// A colour held as one ARGB value. It is a class, so a missing colour is null; it converts
    /// to and from the Android host's colour.
    /// </summary>
    public sealed class Color : IEquatable<Color>
    {
        private readonly int argb;

        private Color(int argb)
        {
            this.argb = argb;
        }

        public byte A => (byte)(argb >> 24);

        public byte R => (byte)(argb >> 16);

        public byte G => (byte)(argb >> 8);

        public byte B => (byte)argb;

        public static Color FromArgb(int argb) => new Color(argb);

        public static Color FromArgb(int alpha, int red, int green, int blue)
        {
            return new Color((alpha & 0xFF) << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF));
        }

        public static Color FromArgb(int red, int green, int blue) => FromArgb(255, red, green, blue);

        public int ToArgb() => argb;

        /// <summary>
        /// "RRGGBB" in upper case, with a leading '#' when asked for.
        /// </summary>
        public string ToHex(bool withHash = true) => (withHash ? "#" : string.Empty) + (argb & 0xFFFFFF).ToString("X6");

        public static implicit operator Color(Android.Graphics.Color? color) => color.HasValue ? new Color(color.Value.ToArgb()) : null;

        public static explicit operator Android.Graphics.Color(Color color) => new Android.Graphics.Color(color.argb);

        public bool Equals(Color other) => other is not null && other.argb == argb;

        public override bool Equals(object obj) => obj is Color color && Equals(color);

        public override int GetHashCode() => argb;

        public override string ToString() => $"Color [A={A}, R={R}, G={G}, B={B}]";
    }
}
