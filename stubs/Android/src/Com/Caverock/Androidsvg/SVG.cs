// Stand-in for the Android host: the AndroidSVG library. Parsing reads the document's root element and
// its size; there is no SVG renderer here, so rendering leaves the canvas as it is.
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;

namespace Com.Caverock.Androidsvg
{
    public class SVG : Java.Lang.Object
    {
        private const float RenderDpi = 96f;

        private SVG(XElement root)
        {
            DocumentWidth = ToPixels((string)root.Attribute("width"));
            DocumentHeight = ToPixels((string)root.Attribute("height"));
        }

        /// <summary>
        /// The width in pixels, or -1 when the document gives none or gives it relatively (e.g. "100%").
        /// </summary>
        public float DocumentWidth { get; set; }

        /// <summary>
        /// The height in pixels, or -1 when the document gives none or gives it relatively.
        /// </summary>
        public float DocumentHeight { get; set; }

        public static SVG GetFromString(string svg)
        {
            XDocument document;
            try
            {
                document = XDocument.Parse(svg);
            }
            catch (XmlException e)
            {
                throw new SVGParseException("Invalid SVG document: " + e.Message, e);
            }

            if (document.Root?.Name.LocalName != "svg")
            {
                throw new SVGParseException("Root element is not <svg>");
            }

            return new SVG(document.Root);
        }

        /// <summary>
        /// Nothing is painted: the canvas keeps the pixels it had.
        /// </summary>
        public void RenderToCanvas(Android.Graphics.Canvas canvas)
        {
            ArgumentNullException.ThrowIfNull(canvas);
        }

        private static float ToPixels(string length)
        {
            Match match = Regex.Match(length ?? string.Empty, @"^\s*([-+]?(?:\d+\.?\d*|\.\d+)(?:[eE][-+]?\d+)?)\s*(px|pt|pc|in|cm|mm)?\s*$");
            if (!match.Success)
            {
                return -1;
            }

            float value = float.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            return match.Groups[2].Value switch
            {
                "pt" => value * RenderDpi / 72f,
                "pc" => value * RenderDpi / 6f,
                "in" => value * RenderDpi,
                "cm" => value * RenderDpi / 2.54f,
                "mm" => value * RenderDpi / 25.4f,
                _ => value,
            };
        }
    }

    public class SVGParseException : Java.Lang.Exception
    {
        public SVGParseException(string message) : base(message)
        {
        }

        public SVGParseException(string message, System.Exception cause) : base(message, cause)
        {
        }
    }
}
