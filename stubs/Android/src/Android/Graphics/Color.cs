// Stand-in for the Android host: android.graphics.Color as a value with real ARGB arithmetic.
// The named colours take their values from the framework's own table of known colours.
namespace Android.Graphics
{
    /// <summary>
    /// Packs a colour into one int, alpha in the top byte, then red, green and blue. Hue,
    /// saturation and brightness come from System.Drawing.Color. Each named colour is looked up by
    /// name in System.Drawing's known-colour table every time it is read.
    /// </summary>
    public struct Color
    {
        private readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public Color(int r, int g, int b, int a)
        {
            argb = (a & 0xFF) << 24 | (r & 0xFF) << 16 | (g & 0xFF) << 8 | (b & 0xFF);
        }

        public byte A => (byte)(argb >> 24);

        public byte R => (byte)(argb >> 16);

        public byte G => (byte)(argb >> 8);

        public byte B => (byte)argb;

        public int ToArgb() => argb;

        public static implicit operator int(Color color) => color.argb;

        public float GetHue() => ToDrawing().GetHue();

        public float GetSaturation() => ToDrawing().GetSaturation();

        public float GetBrightness() => ToDrawing().GetBrightness();

        public static bool operator ==(Color left, Color right) => left.argb == right.argb;

        public static bool operator !=(Color left, Color right) => left.argb != right.argb;

        public override bool Equals(object obj) => obj is Color color && color.argb == argb;

        public override int GetHashCode() => argb;

        public override string ToString() => $"Color [A={A}, R={R}, G={G}, B={B}]";

        private System.Drawing.Color ToDrawing() => System.Drawing.Color.FromArgb(argb);

        private static Color Named(string name) => new Color(System.Drawing.Color.FromName(name).ToArgb());

        public static Color AliceBlue => Named(nameof(AliceBlue));

        public static Color AntiqueWhite => Named(nameof(AntiqueWhite));

        public static Color Aqua => Named(nameof(Aqua));

        public static Color Aquamarine => Named(nameof(Aquamarine));

        public static Color Azure => Named(nameof(Azure));

        public static Color Beige => Named(nameof(Beige));

        public static Color Bisque => Named(nameof(Bisque));

        public static Color Black => Named(nameof(Black));

        public static Color BlanchedAlmond => Named(nameof(BlanchedAlmond));

        public static Color Blue => Named(nameof(Blue));

        public static Color BlueViolet => Named(nameof(BlueViolet));

        public static Color Brown => Named(nameof(Brown));

        public static Color BurlyWood => Named(nameof(BurlyWood));

        public static Color CadetBlue => Named(nameof(CadetBlue));

        public static Color Chartreuse => Named(nameof(Chartreuse));

        public static Color Chocolate => Named(nameof(Chocolate));

        public static Color Coral => Named(nameof(Coral));

        public static Color CornflowerBlue => Named(nameof(CornflowerBlue));

        public static Color Cornsilk => Named(nameof(Cornsilk));

        public static Color Crimson => Named(nameof(Crimson));

        public static Color DarkBlue => Named(nameof(DarkBlue));

        public static Color DarkCyan => Named(nameof(DarkCyan));

        public static Color DarkGoldenrod => Named(nameof(DarkGoldenrod));

        public static Color DarkGreen => Named(nameof(DarkGreen));

        public static Color DarkKhaki => Named(nameof(DarkKhaki));

        public static Color DarkMagenta => Named(nameof(DarkMagenta));

        public static Color DarkOliveGreen => Named(nameof(DarkOliveGreen));

        public static Color DarkOrange => Named(nameof(DarkOrange));

        public static Color DarkOrchid => Named(nameof(DarkOrchid));

        public static Color DarkRed => Named(nameof(DarkRed));

        public static Color DarkSalmon => Named(nameof(DarkSalmon));

        public static Color DarkSlateBlue => Named(nameof(DarkSlateBlue));

        public static Color DarkSlateGray => Named(nameof(DarkSlateGray));

        public static Color DarkTurquoise => Named(nameof(DarkTurquoise));

        public static Color DeepPink => Named(nameof(DeepPink));

        public static Color DeepSkyBlue => Named(nameof(DeepSkyBlue));

        public static Color DimGray => Named(nameof(DimGray));

        public static Color DodgerBlue => Named(nameof(DodgerBlue));

        public static Color Firebrick => Named(nameof(Firebrick));

        public static Color FloralWhite => Named(nameof(FloralWhite));

        public static Color ForestGreen => Named(nameof(ForestGreen));

        public static Color Fuchsia => Named(nameof(Fuchsia));

        public static Color Gainsboro => Named(nameof(Gainsboro));

        public static Color GhostWhite => Named(nameof(GhostWhite));

        public static Color Gold => Named(nameof(Gold));

        public static Color Goldenrod => Named(nameof(Goldenrod));

        public static Color GreenYellow => Named(nameof(GreenYellow));

        public static Color Honeydew => Named(nameof(Honeydew));

        public static Color HotPink => Named(nameof(HotPink));

        public static Color IndianRed => Named(nameof(IndianRed));

        public static Color Indigo => Named(nameof(Indigo));

        public static Color Ivory => Named(nameof(Ivory));

        public static Color Khaki => Named(nameof(Khaki));

        public static Color Lavender => Named(nameof(Lavender));

        public static Color LavenderBlush => Named(nameof(LavenderBlush));

        public static Color LawnGreen => Named(nameof(LawnGreen));

        public static Color LemonChiffon => Named(nameof(LemonChiffon));

        public static Color LightBlue => Named(nameof(LightBlue));

        public static Color LightCoral => Named(nameof(LightCoral));

        public static Color LightCyan => Named(nameof(LightCyan));

        public static Color LightGoldenrodYellow => Named(nameof(LightGoldenrodYellow));

        public static Color LightGreen => Named(nameof(LightGreen));

        public static Color LightPink => Named(nameof(LightPink));

        public static Color LightSalmon => Named(nameof(LightSalmon));

        public static Color LightSeaGreen => Named(nameof(LightSeaGreen));

        public static Color LightSkyBlue => Named(nameof(LightSkyBlue));

        public static Color LightSlateGray => Named(nameof(LightSlateGray));

        public static Color LightSteelBlue => Named(nameof(LightSteelBlue));

        public static Color LightYellow => Named(nameof(LightYellow));

        public static Color Lime => Named(nameof(Lime));

        public static Color LimeGreen => Named(nameof(LimeGreen));

        public static Color Linen => Named(nameof(Linen));

        public static Color Maroon => Named(nameof(Maroon));

        public static Color MediumAquamarine => Named(nameof(MediumAquamarine));

        public static Color MediumBlue => Named(nameof(MediumBlue));

        public static Color MediumOrchid => Named(nameof(MediumOrchid));

        public static Color MediumPurple => Named(nameof(MediumPurple));

        public static Color MediumSeaGreen => Named(nameof(MediumSeaGreen));

        public static Color MediumSlateBlue => Named(nameof(MediumSlateBlue));

        public static Color MediumSpringGreen => Named(nameof(MediumSpringGreen));

        public static Color MediumTurquoise => Named(nameof(MediumTurquoise));

        public static Color MediumVioletRed => Named(nameof(MediumVioletRed));

        public static Color MidnightBlue => Named(nameof(MidnightBlue));

        public static Color MintCream => Named(nameof(MintCream));

        public static Color MistyRose => Named(nameof(MistyRose));

        public static Color Moccasin => Named(nameof(Moccasin));

        public static Color NavajoWhite => Named(nameof(NavajoWhite));

        public static Color Navy => Named(nameof(Navy));

        public static Color OldLace => Named(nameof(OldLace));

        public static Color Olive => Named(nameof(Olive));

        public static Color OliveDrab => Named(nameof(OliveDrab));

        public static Color Orange => Named(nameof(Orange));

        public static Color OrangeRed => Named(nameof(OrangeRed));

        public static Color Orchid => Named(nameof(Orchid));

        public static Color PaleGoldenrod => Named(nameof(PaleGoldenrod));

        public static Color PaleGreen => Named(nameof(PaleGreen));

        public static Color PaleTurquoise => Named(nameof(PaleTurquoise));

        public static Color PaleVioletRed => Named(nameof(PaleVioletRed));

        public static Color PapayaWhip => Named(nameof(PapayaWhip));

        public static Color PeachPuff => Named(nameof(PeachPuff));

        public static Color Peru => Named(nameof(Peru));

        public static Color Pink => Named(nameof(Pink));

        public static Color Plum => Named(nameof(Plum));

        public static Color PowderBlue => Named(nameof(PowderBlue));

        public static Color Purple => Named(nameof(Purple));

        public static Color Red => Named(nameof(Red));

        public static Color RosyBrown => Named(nameof(RosyBrown));

        public static Color RoyalBlue => Named(nameof(RoyalBlue));

        public static Color SaddleBrown => Named(nameof(SaddleBrown));

        public static Color Salmon => Named(nameof(Salmon));

        public static Color SandyBrown => Named(nameof(SandyBrown));

        public static Color SeaGreen => Named(nameof(SeaGreen));

        public static Color SeaShell => Named(nameof(SeaShell));

        public static Color Sienna => Named(nameof(Sienna));

        public static Color SkyBlue => Named(nameof(SkyBlue));

        public static Color SlateBlue => Named(nameof(SlateBlue));

        public static Color SlateGray => Named(nameof(SlateGray));

        public static Color Snow => Named(nameof(Snow));

        public static Color SpringGreen => Named(nameof(SpringGreen));

        public static Color SteelBlue => Named(nameof(SteelBlue));

        public static Color Tan => Named(nameof(Tan));

        public static Color Teal => Named(nameof(Teal));

        public static Color Thistle => Named(nameof(Thistle));

        public static Color Tomato => Named(nameof(Tomato));

        public static Color Transparent => Named(nameof(Transparent));

        public static Color Turquoise => Named(nameof(Turquoise));

        public static Color Violet => Named(nameof(Violet));

        public static Color Wheat => Named(nameof(Wheat));

        public static Color White => Named(nameof(White));

        public static Color WhiteSmoke => Named(nameof(WhiteSmoke));

        public static Color Yellow => Named(nameof(Yellow));

        public static Color YellowGreen => Named(nameof(YellowGreen));
    }
}
