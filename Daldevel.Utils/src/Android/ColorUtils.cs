/*
 * Provides a fixed palette of named Android colors sorted by hue, plus a luminance test for
 * choosing light or dark contrast. GetColorList builds a dictionary from hex strings to Color
 * values and turns it into a list of pairs. It then sorts that list with CompareColor, which
 * orders by hue, then saturation, then brightness. IsLightColor stands alone: it weights the red,
 * green and blue channels and compares the sum with a fixed threshold. No state is kept, and each
 * GetColorList call builds and sorts a fresh list, so callers may change the result freely.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.Utils.Android
{
    public static class ColorUtils
    {
        /// <summary>
        /// Returns a new list on every call, so sorting or editing it never affects other callers.
        /// The cost is that the whole palette is rebuilt and re-sorted each time.
        /// </summary>
        public static List<KeyValuePair<string, global::Android.Graphics.Color>> GetColorList()
        {
            // The dictionary serves only as a compact initializer. Its keys must be unique,
            // because a duplicate hex string makes the collection initializer throw an
            // ArgumentException when this method runs. A few entries are built with the (r, g, b,
            // a) constructor and alpha 255 rather than a named constant. The dictionary's own
            // order is discarded, since ToList is followed by a sort.
            var colors = new Dictionary<string, global::Android.Graphics.Color>
            {
#pragma warning disable CA1001
                { "#F0F8FF", global::Android.Graphics.Color.AliceBlue }, {"#B0E0E6", global::Android.Graphics.Color.PowderBlue}, {"#AFEEEE", global::Android.Graphics.Color.PaleTurquoise}, {"#48D1CC", global::Android.Graphics.Color.MediumTurquoise }, {"#40E0D0", global::Android.Graphics.Color.Turquoise},
                {"#00CED1", global::Android.Graphics.Color.DarkTurquoise}, {"#00FFFF", global::Android.Graphics.Color.Aqua}, {"#B0C4DE", global::Android.Graphics.Color.LightSteelBlue}, {"#ADD8E6", global::Android.Graphics.Color.LightBlue}, {"#87CEFA", global::Android.Graphics.Color.LightSkyBlue},
                {"#87CEEB", global::Android.Graphics.Color.SkyBlue}, {"#6495ED", global::Android.Graphics.Color.CornflowerBlue}, {"#5F9EA0", global::Android.Graphics.Color.CadetBlue}, {"#4682B4", global::Android.Graphics.Color.SteelBlue}, {"#4169E1", global::Android.Graphics.Color.RoyalBlue},
                {"#1E90FF", global::Android.Graphics.Color.DodgerBlue}, {"#00BFFF", global::Android.Graphics.Color.DeepSkyBlue}, {"#0000FF", global::Android.Graphics.Color.Blue}, {"#0000CD", global::Android.Graphics.Color.MediumBlue}, {"#00008B", global::Android.Graphics.Color.DarkBlue},
                {"#191970", global::Android.Graphics.Color.MidnightBlue}, {"#000080", global::Android.Graphics.Color.Navy}, {"#7B68EE", global::Android.Graphics.Color.MediumSlateBlue}, {"#8A2BE2", global::Android.Graphics.Color.BlueViolet}, {"#6A5ACD", global::Android.Graphics.Color.SlateBlue},
                {"#483D8B", global::Android.Graphics.Color.DarkSlateBlue}, {"#FF4500", global::Android.Graphics.Color.OrangeRed}, {"#FF0000", global::Android.Graphics.Color.Red}, {"#DB7093", global::Android.Graphics.Color.PaleVioletRed}, {"#CD5C5C", global::Android.Graphics.Color.IndianRed},
                {"#C71585", global::Android.Graphics.Color.MediumVioletRed}, {"#8B0000", global::Android.Graphics.Color.DarkRed}, {"#ADFF2F", global::Android.Graphics.Color.GreenYellow}, {"#9ACD32", global::Android.Graphics.Color.YellowGreen}, {"#98FB98", global::Android.Graphics.Color.PaleGreen}, {"#90EE90", global::Android.Graphics.Color.LightGreen},
                {"#8FBC8F", new global::Android.Graphics.Color(143, 188, 143, 255)}, {"#7CFC00", global::Android.Graphics.Color.LawnGreen}, {"#00FF00", global::Android.Graphics.Color.Lime}, {"#556B2F", global::Android.Graphics.Color.DarkOliveGreen}, {"#3CB371", global::Android.Graphics.Color.MediumSeaGreen},
                {"#32CD32", global::Android.Graphics.Color.LimeGreen}, {"#7FFF00", global::Android.Graphics.Color.Chartreuse}, { "#2E8B57", global::Android.Graphics.Color.SeaGreen }, { "#228B22", global::Android.Graphics.Color.ForestGreen }, { "#20B2AA", global::Android.Graphics.Color.LightSeaGreen }, {"#00FF7F", global::Android.Graphics.Color.SpringGreen},
                {"#00FA9A", global::Android.Graphics.Color.MediumSpringGreen}, {"#006400", global::Android.Graphics.Color.DarkGreen}, {"#008B8B", global::Android.Graphics.Color.DarkCyan}, {"#008080", global::Android.Graphics.Color.Teal}, {"#FFFFFF", global::Android.Graphics.Color.White}, {"#FFFFF0", global::Android.Graphics.Color.Ivory},
                {"#FFFFE0", global::Android.Graphics.Color.LightYellow}, {"#FFFF00", global::Android.Graphics.Color.Yellow}, {"#FFFAFA", global::Android.Graphics.Color.Snow }, {"#FFFAF0", global::Android.Graphics.Color.FloralWhite}, {"#FFFACD", global::Android.Graphics.Color.LemonChiffon}, {"#FFF8DC", global::Android.Graphics.Color.Cornsilk},
                {"#FFF5EE", global::Android.Graphics.Color.SeaShell}, {"#FFF0F5", global::Android.Graphics.Color.LavenderBlush}, {"#FFEFD5", global::Android.Graphics.Color.PapayaWhip}, {"#FFEBCD", global::Android.Graphics.Color.BlanchedAlmond}, {"#FFE4E1", global::Android.Graphics.Color.MistyRose},
                {"#FFE4C4", global::Android.Graphics.Color.Bisque}, {"#FFE4B5", global::Android.Graphics.Color.Moccasin}, {"#FFDEAD", global::Android.Graphics.Color.NavajoWhite}, {"#FFDAB9", global::Android.Graphics.Color.PeachPuff}, {"#FFD700", global::Android.Graphics.Color.Gold}, {"#FFC0CB", global::Android.Graphics.Color.Pink},
                {"#FFB6C1", global::Android.Graphics.Color.LightPink}, {"#FFA500", global::Android.Graphics.Color.Orange}, {"#FFA07A", global::Android.Graphics.Color.LightSalmon}, {"#FF8C00", global::Android.Graphics.Color.DarkOrange}, {"#FF7F50", global::Android.Graphics.Color.Coral}, {"#FF69B4", global::Android.Graphics.Color.HotPink},
                {"#FF6347", global::Android.Graphics.Color.Tomato}, {"#FF1493", global::Android.Graphics.Color.DeepPink}, {"#FF00FF", global::Android.Graphics.Color.Fuchsia}, {"#FDF5E6", global::Android.Graphics.Color.OldLace}, {"#FAFAD2", global::Android.Graphics.Color.LightGoldenrodYellow}, {"#FAF0E6", global::Android.Graphics.Color.Linen},
                {"#FAEBD7", global::Android.Graphics.Color.AntiqueWhite}, {"#FA8072", global::Android.Graphics.Color.Salmon}, {"#F8F8FF", global::Android.Graphics.Color.GhostWhite}, {"#F5FFFA", global::Android.Graphics.Color.MintCream}, {"#F5F5F5", global::Android.Graphics.Color.WhiteSmoke}, {"#F5F5DC", global::Android.Graphics.Color.Beige},
                {"#F5DEB3", global::Android.Graphics.Color.Wheat}, {"#F4A460", global::Android.Graphics.Color.SandyBrown}, {"#F0FFFF", global::Android.Graphics.Color.Azure}, {"#F0FFF0", global::Android.Graphics.Color.Honeydew}, {"#F0E68C", global::Android.Graphics.Color.Khaki}, {"#F08080", global::Android.Graphics.Color.LightCoral},
                {"#EEE8AA", global::Android.Graphics.Color.PaleGoldenrod}, {"#EE82EE", global::Android.Graphics.Color.Violet}, {"#E9967A", global::Android.Graphics.Color.DarkSalmon}, {"#E6E6FA", global::Android.Graphics.Color.Lavender}, {"#E0FFFF", global::Android.Graphics.Color.LightCyan}, {"#DEB887", global::Android.Graphics.Color.BurlyWood},
                {"#DDA0DD", global::Android.Graphics.Color.Plum}, {"#DCDCDC", global::Android.Graphics.Color.Gainsboro}, {"#DC143C", global::Android.Graphics.Color.Crimson}, {"#DAA520", global::Android.Graphics.Color.Goldenrod}, {"#DA70D6", global::Android.Graphics.Color.Orchid}, {"#D8BFD8", global::Android.Graphics.Color.Thistle},
                {"#D3D3D3", new global::Android.Graphics.Color(211, 211, 211, 255)}, {"#D2B48C", global::Android.Graphics.Color.Tan}, {"#D2691E", global::Android.Graphics.Color.Chocolate}, {"#CD853F", global::Android.Graphics.Color.Peru}, {"#BBBBBB", new global::Android.Graphics.Color(187, 187, 187, 255)}, {"#BDB76B", global::Android.Graphics.Color.DarkKhaki},
                {"#BC8F8F", global::Android.Graphics.Color.RosyBrown}, {"#BA55D3", global::Android.Graphics.Color.MediumOrchid}, {"#B8860B", global::Android.Graphics.Color.DarkGoldenrod}, {"#B22222", global::Android.Graphics.Color.Firebrick}, {"#A9A9A9", new global::Android.Graphics.Color(169, 169, 169, 255)},
                {"#A52A2A", global::Android.Graphics.Color.Brown}, {"#A0522D", global::Android.Graphics.Color.Sienna}, {"#9932CC", global::Android.Graphics.Color.DarkOrchid}, {"#9370DB", global::Android.Graphics.Color.MediumPurple}, {"#8B4513", global::Android.Graphics.Color.SaddleBrown}, {"#8B008B", global::Android.Graphics.Color.DarkMagenta},
                {"#808080", new global::Android.Graphics.Color(128, 128, 128, 255)}, {"#808000", global::Android.Graphics.Color.Olive}, {"#800080", global::Android.Graphics.Color.Purple}, {"#800000", global::Android.Graphics.Color.Maroon}, {"#7FFFD4", global::Android.Graphics.Color.Aquamarine}, {"#778899", global::Android.Graphics.Color.LightSlateGray},
                {"#708090", global::Android.Graphics.Color.SlateGray}, {"#6B8E23", global::Android.Graphics.Color.OliveDrab}, {"#696969", global::Android.Graphics.Color.DimGray}, {"#66CDAA", global::Android.Graphics.Color.MediumAquamarine}, {"#4B0082", global::Android.Graphics.Color.Indigo}, {"#2F4F4F", global::Android.Graphics.Color.DarkSlateGray},
                {"#000000", global::Android.Graphics.Color.Black}, {"#BB0000", new global::Android.Graphics.Color(187, 0, 0, 255)}, {"#00BB00", new global::Android.Graphics.Color(0, 187, 0, 255)}, {"#55FF55", new global::Android.Graphics.Color(85, 255, 85, 255)}, {"#BBBB00", new global::Android.Graphics.Color(187, 187, 0, 255)},
                {"#FFFF55", new global::Android.Graphics.Color(255, 255, 85, 255)}, {"#0000BB", new global::Android.Graphics.Color(0, 0, 187, 255)}, {"#5555FF", new global::Android.Graphics.Color(85, 85, 255, 255)}, {"#BB00BB", new global::Android.Graphics.Color(187, 0, 187, 255)}, {"#FF55FF", new global::Android.Graphics.Color(255, 85, 255, 255)}, {"#00BBBB", new global::Android.Graphics.Color(0, 187, 187, 255)},
                {"#55FFFF", new global::Android.Graphics.Color(85, 255, 255, 255)},
#pragma warning restore CA1001 // Types that own disposable fields should be disposable
            }.ToList();

            // Only the Color values decide the order, and the hex keys play no part. List.Sort is
            // not stable, so two colors with equal hue, saturation and brightness may come out in
            // either order.
            colors.Sort((color1, color2) => CompareColor(color1.Value, color2.Value));
            return colors;
        }

        /// <summary>
        /// Applies the Rec. 709 luma weights, in which green counts most and blue least, to the 0
        /// to 255 channels. Alpha is ignored.
        /// </summary>
        public static bool IsLightColor(global::Android.Graphics.Color color)
        {
            // White gives 0.2126×255 + 0.7152×255 + 0.0722×255 = 255. Yellow (255, 255, 0) gives
            // 54.213 + 182.376 = 236.589. Gray (128, 128, 128) gives 128, and pure blue gives
            // about 18.4.
            double additiveFactor = 0.2126 * color.R + 0.7152 * color.G + 0.0722 * color.B;

            // The test is strictly greater than 200, so white and yellow count as light while gray
            // 128 and blue do not. The weights sum to 1, so the score never exceeds 255.
            return additiveFactor > 200;
        }

        /// <summary>
        /// Three-key comparison used by GetColorList: hue decides first, saturation breaks hue ties
        /// and brightness breaks the rest. It returns -1, 0 or +1, as List.Sort expects.
        /// </summary>
        static int CompareColor(global::Android.Graphics.Color x, global::Android.Graphics.Color y)
        {
            // All six values are computed up front, even when hue alone settles the order.
            float xsat = x.GetSaturation();
            float ysat = y.GetSaturation();

            float xHue = x.GetHue();
            float yHue = y.GetHue();

            float xBright = x.GetBrightness();
            float yBright = y.GetBrightness();

            // Lower hue sorts first, so the list runs around the hue circle rather than from dark
            // to light.
            if (xHue < yHue)
            {
                return -1;
            }
            else if (xHue > yHue)
            {
                return +1;
            }

            // Reached only when both hues are exactly equal, as for Red and DarkRed, which both
            // have zero green and blue.
            if (xsat < ysat)
            {
                return -1;
            }
            else if (xsat > ysat)
            {
                return 1;
            }

            // Brightness settles colors that match in both hue and saturation, and the lower value
            // sorts first.
            if (xBright < yBright)
            {
                return -1;
            }
            else if (xBright > yBright)
            {
                return 1;
            }

            // Zero only for colors equal in all three measures; the sort leaves their relative
            // order open.
            return 0;
        }
        
    }
}
