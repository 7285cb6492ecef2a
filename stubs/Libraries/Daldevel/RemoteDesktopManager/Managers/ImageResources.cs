// Stand-in for the maker's image library (Daldevel.Images): the SVG icon store. The bundled icons are not in the tree, so an icon whose SVG was never added is a blank placeholder.
using System.Collections.Concurrent;
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Keeps SVG texts by name and hands out images of them in a palette colour: 32 pixels for
    /// large, 16 for small. Images are cached and shared, so callers copy before changing one.
    /// </summary>
    public static class ImageResources
    {
        public const int LargeSize = 32;
        public const int SmallSize = 16;

        /// <summary>
        /// The colour the stored SVGs are drawn in, replaced by the palette colour.
        /// </summary>
        private const string PlaceholderColor = "#000000";

        private static readonly ConcurrentDictionary<string, Image> Cache = new ConcurrentDictionary<string, Image>();
        private static readonly ConcurrentDictionary<string, string> Svgs = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Renders SVG texts; until it is set, every image is a blank placeholder.
        /// </summary>
        public static ISvgConverterService SvgConverterService { get; set; }

        public static void AddCustomSvg(string svgName, string svgContent)
        {
            Svgs[svgName] = svgContent;
            foreach (var key in Cache.Keys.Where(k => k.StartsWith(svgName + "|", StringComparison.OrdinalIgnoreCase)))
            {
                Cache.TryRemove(key, out _);
            }
        }

        public static bool CustomImageContains(string svgName) => !string.IsNullOrEmpty(svgName) && Svgs.ContainsKey(svgName);

        /// <summary>
        /// The added SVG in the colour given as hex ("RRGGBB" or "#RRGGBB"), or null when no SVG
        /// of that name was added.
        /// </summary>
        public static string GetCustomSvgRaw(string svgName, string colorHex)
        {
            if (string.IsNullOrEmpty(svgName) || !Svgs.TryGetValue(svgName, out var svg))
            {
                return null;
            }

            return string.IsNullOrEmpty(colorHex) ? svg : Recolor(svg, "#" + colorHex.TrimStart('#'));
        }

        public static Image GetLargeImage(string svgName) => GetSvgLargeImage(svgName);

        public static Image GetSvgLargeImage(string svgName, Color color) => GetImage(svgName, LargeSize, "Large", color, ImageEffect.None);

        public static Image GetSvgLargeImage(string svgName, ImagePaletteType paletteType = ImagePaletteType.Default, ImageEffect effect = ImageEffect.None, Color color = null)
        {
            return GetImage(svgName, LargeSize, "Large", color ?? ImagePaletteManager.GetPaletteColorAsColor(paletteType), effect);
        }

        /// <summary>
        /// The SVG text in the palette colour; a blank SVG when the icon is not known.
        /// </summary>
        public static string GetSvgRaw(string svgName, ImagePaletteType paletteType) => GetSvgRaw(svgName, ImagePaletteManager.GetPaletteColorAsColor(paletteType));

        public static string GetSvgRaw(string svgName, Color color)
        {
            var svg = GetCustomSvgRaw(svgName, color?.ToHex());
            return svg ?? $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"{LargeSize}\" height=\"{LargeSize}\" viewBox=\"0 0 {LargeSize} {LargeSize}\"/>";
        }

        public static Image GetSvgSmallImage(string svgName, Color color) => GetImage(svgName, SmallSize, "Small", color, ImageEffect.None);

        public static Image GetSvgSmallImage(string svgName, ImagePaletteType paletteType = ImagePaletteType.Default, ImageEffect effect = ImageEffect.None, Color color = null)
        {
            return GetImage(svgName, SmallSize, "Small", color ?? ImagePaletteManager.GetPaletteColorAsColor(paletteType), effect);
        }

        private static Image GetImage(string svgName, int size, string suffix, Color color, ImageEffect effect)
        {
            if (string.IsNullOrEmpty(svgName))
            {
                return null;
            }

            var key = svgName + "|" + size + "|" + color?.ToArgb() + "|" + effect;
            return Cache.GetOrAdd(key, _ =>
            {
                Image image = null;
                var converter = SvgConverterService;
                var svg = GetCustomSvgRaw(svgName, color?.ToHex());
                if (converter != null && svg != null)
                {
                    image = converter.Convert(svg, svgName + suffix, size);
                    if (image != null && effect != ImageEffect.None)
                    {
                        image = converter.ApplyEffect(image, color, effect);
                    }
                }

                image ??= new Image(size, size);
                image.ImageName = svgName + suffix;
                return image;
            });
        }

        private static string Recolor(string svg, string color) => svg.Replace(PlaceholderColor, color, StringComparison.OrdinalIgnoreCase);
    }
}
