// Stand-in for the maker's Daldevel.Drawing library: an image kept as its encoded bytes (PNG, JPEG, GIF or BMP) with its size.
using System.IO.Compression;
using Daldevel.Compression;

namespace Daldevel.Drawing
{
    /// <summary>
    /// An encoded raster image. The size is read from the file header; blank placeholders are
    /// made as transparent PNGs.
    /// </summary>
    public class Image
    {
        private static readonly string[] NamedImageExtensions = { ".png", ".jpg", ".jpeg", ".gif", ".bmp" };

        private readonly byte[] data;

        private Image(byte[] data, int width, int height)
        {
            this.data = data;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// A blank (fully transparent) image of the given size.
        /// </summary>
        public Image(int width, int height)
            : this(EncodeBlankPng(width, height), width, height)
        {
        }

        public int Height { get; }

        public string ImageName { get; set; }

        public int Width { get; }

        public Image Copy() => new Image((byte[])data.Clone(), Width, Height) { ImageName = ImageName };

        public byte[] ToByteArray() => (byte[])data.Clone();

        /// <summary>
        /// Reads a PNG, JPEG, GIF or BMP image from the stream's current position to its end.
        /// Anything else throws ArgumentException.
        /// </summary>
        public static Image FromStream(Stream stream)
        {
            using var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            var bytes = buffer.ToArray();
            var (width, height) = ReadSize(bytes);
            return new Image(bytes, width, height);
        }

        /// <summary>
        /// Finds an image shipped as an embedded resource named "name.png" (or .jpg, .jpeg,
        /// .gif, .bmp) in the loaded assemblies. Returns null when there is none.
        /// </summary>
        public static Image GetImageNamed(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }

                foreach (var resourceName in assembly.GetManifestResourceNames())
                {
                    if (NamedImageExtensions.Any(ext => resourceName.EndsWith("." + name + ext, StringComparison.OrdinalIgnoreCase) || resourceName.Equals(name + ext, StringComparison.OrdinalIgnoreCase)))
                    {
                        using var stream = assembly.GetManifestResourceStream(resourceName);
                        var image = FromStream(stream);
                        image.ImageName = name;
                        return image;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// The image scaled down (nearest pixel, aspect ratio kept) to fit in width by height, as
        /// a PNG. An image that already fits, or that is not an 8-bit non-interlaced PNG (the only
        /// kind this stand-in decodes), is returned as it is.
        /// </summary>
        public Image Resize(int width, int height)
        {
            if (width <= 0 || height <= 0 || (Width <= width && Height <= height) || !TryDecodePng(data, out var pixels))
            {
                return this;
            }

            double scale = Math.Min((double)width / Width, (double)height / Height);
            int newWidth = Math.Max(1, (int)Math.Round(Width * scale));
            int newHeight = Math.Max(1, (int)Math.Round(Height * scale));
            var rows = new byte[newHeight * (1 + newWidth * 4)];
            for (int y = 0; y < newHeight; y++)
            {
                int sourceY = Math.Min(Height - 1, (int)(y / scale));
                for (int x = 0; x < newWidth; x++)
                {
                    int sourceX = Math.Min(Width - 1, (int)(x / scale));
                    Array.Copy(pixels, (sourceY * Width + sourceX) * 4, rows, y * (1 + newWidth * 4) + 1 + x * 4, 4);
                }
            }

            return new Image(EncodePng(newWidth, newHeight, rows), newWidth, newHeight) { ImageName = ImageName };
        }

        /// <summary>
        /// The image as an Android bitmap drawable. Only 8-bit non-interlaced PNGs are decoded;
        /// any other image gives a blank bitmap of its size.
        /// </summary>
        public static explicit operator Android.Graphics.Drawables.Drawable(Image image)
        {
            if (image == null)
            {
                return null;
            }

            var colors = new int[image.Width * image.Height];
            if (TryDecodePng(image.data, out var rgba))
            {
                for (int i = 0; i < colors.Length; i++)
                {
                    colors[i] = rgba[i * 4 + 3] << 24 | rgba[i * 4] << 16 | rgba[i * 4 + 1] << 8 | rgba[i * 4 + 2];
                }
            }

            return new Android.Graphics.Drawables.BitmapDrawable(null, Android.Graphics.Bitmap.CreateBitmap(colors, image.Width, image.Height, Android.Graphics.Bitmap.Config.Argb8888));
        }

        /// <summary>
        /// The bitmap's pixels encoded as an RGBA PNG.
        /// </summary>
        public static implicit operator Image(Android.Graphics.Bitmap bitmap)
        {
            if (bitmap == null)
            {
                return null;
            }

            int stride = 1 + bitmap.Width * 4;
            var rows = new byte[bitmap.Height * stride];
            for (int y = 0; y < bitmap.Height; y++)
            {
                for (int x = 0; x < bitmap.Width; x++)
                {
                    int color = bitmap.GetPixel(x, y), d = y * stride + 1 + x * 4;
                    rows[d] = (byte)(color >> 16);
                    rows[d + 1] = (byte)(color >> 8);
                    rows[d + 2] = (byte)color;
                    rows[d + 3] = (byte)(color >> 24);
                }
            }

            return new Image(EncodePng(bitmap.Width, bitmap.Height, rows), bitmap.Width, bitmap.Height);
        }

        /// <summary>
        /// Decodes an 8-bit, non-interlaced PNG into RGBA pixels.
        /// </summary>
        private static bool TryDecodePng(byte[] b, out byte[] rgba)
        {
            rgba = null;
            if (b.Length < 33 || b[0] != 0x89 || b[1] != 'P' || b[24] != 8 || b[28] != 0)
            {
                return false;
            }

            int width = BigEndian(b, 16), height = BigEndian(b, 20), colorType = b[25];
            int channels = colorType switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
            if (channels == 0)
            {
                return false;
            }

            byte[] palette = null, alpha = null;
            using var idat = new MemoryStream();
            for (int i = 8; i + 8 <= b.Length;)
            {
                int length = BigEndian(b, i);
                string type = System.Text.Encoding.ASCII.GetString(b, i + 4, 4);
                if (type == "IDAT") idat.Write(b, i + 8, length);
                else if (type == "PLTE") palette = b.AsSpan(i + 8, length).ToArray();
                else if (type == "tRNS") alpha = b.AsSpan(i + 8, length).ToArray();
                i += 12 + length;
            }

            idat.Position = 0;
            using var inflated = new MemoryStream();
            using (var zlib = new ZLibStream(idat, CompressionMode.Decompress))
            {
                zlib.CopyTo(inflated);
            }

            var raw = inflated.ToArray();
            int stride = width * channels;
            if (raw.Length < height * (stride + 1))
            {
                return false;
            }

            var current = new byte[stride];
            var previous = new byte[stride];
            rgba = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                int filter = raw[y * (stride + 1)];
                for (int x = 0; x < stride; x++)
                {
                    int left = x >= channels ? current[x - channels] : 0, up = previous[x], upLeft = x >= channels ? previous[x - channels] : 0;
                    int p = left + up - upLeft;
                    int predictor = filter switch
                    {
                        1 => left,
                        2 => up,
                        3 => (left + up) / 2,
                        4 => Math.Abs(p - left) <= Math.Abs(p - up) && Math.Abs(p - left) <= Math.Abs(p - upLeft) ? left : Math.Abs(p - up) <= Math.Abs(p - upLeft) ? up : upLeft,
                        _ => 0,
                    };
                    current[x] = (byte)(raw[y * (stride + 1) + 1 + x] + predictor);
                }

                for (int x = 0; x < width; x++)
                {
                    int s = x * channels, d = (y * width + x) * 4;
                    switch (colorType)
                    {
                        case 0: rgba[d] = rgba[d + 1] = rgba[d + 2] = current[s]; rgba[d + 3] = 255; break;
                        case 2: Array.Copy(current, s, rgba, d, 3); rgba[d + 3] = 255; break;
                        case 3:
                            int index = current[s];
                            if (palette != null && index * 3 + 2 < palette.Length) Array.Copy(palette, index * 3, rgba, d, 3);
                            rgba[d + 3] = alpha != null && index < alpha.Length ? alpha[index] : (byte)255;
                            break;
                        case 4: rgba[d] = rgba[d + 1] = rgba[d + 2] = current[s]; rgba[d + 3] = current[s + 1]; break;
                        default: Array.Copy(current, s, rgba, d, 4); break;
                    }
                }

                (previous, current) = (current, previous);
            }

            return true;
        }

        private static (int Width, int Height) ReadSize(byte[] b)
        {
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                return (BigEndian(b, 16), BigEndian(b, 20));
            }

            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                return (b[6] | b[7] << 8, b[8] | b[9] << 8);
            }

            if (b.Length >= 26 && b[0] == 'B' && b[1] == 'M')
            {
                return (BitConverter.ToInt32(b, 18), Math.Abs(BitConverter.ToInt32(b, 22)));
            }

            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                // Walks the JPEG segments up to the first start-of-frame marker.
                int i = 2;
                while (i + 9 < b.Length && b[i] == 0xFF)
                {
                    byte marker = b[i + 1];
                    int length = b[i + 2] << 8 | b[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        return (b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
                    }

                    i += 2 + length;
                }
            }

            throw new ArgumentException("Parameter is not valid: the data is not a PNG, JPEG, GIF or BMP image.");
        }

        private static int BigEndian(byte[] b, int offset) => b[offset] << 24 | b[offset + 1] << 16 | b[offset + 2] << 8 | b[offset + 3];

        private static byte[] EncodeBlankPng(int width, int height)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("An image needs a positive width and height.");
            }

            // Each row is a filter byte (none) followed by zeroed RGBA pixels.
            return EncodePng(width, height, new byte[height * (1 + width * 4)]);
        }

        /// <summary>
        /// An RGBA PNG of the rows, each a filter byte followed by the row's pixels.
        /// </summary>
        private static byte[] EncodePng(int width, int height, byte[] rows)
        {
            using var output = new MemoryStream();
            output.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });

            var header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8; // bit depth
            header[9] = 6; // RGBA
            WriteChunk(output, "IHDR", header);

            using var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                zlib.Write(rows);
            }

            WriteChunk(output, "IDAT", pixels.ToArray());
            WriteChunk(output, "IEND", Array.Empty<byte>());
            return output.ToArray();
        }

        private static void WriteChunk(Stream output, string type, byte[] content)
        {
            var length = new byte[4];
            WriteBigEndian(length, 0, content.Length);
            output.Write(length);

            var typeAndContent = new byte[4 + content.Length];
            for (int i = 0; i < 4; i++)
            {
                typeAndContent[i] = (byte)type[i];
            }

            content.CopyTo(typeAndContent, 4);
            output.Write(typeAndContent);

            var crc = new byte[4];
            WriteBigEndian(crc, 0, (int)Crc32.Compute(typeAndContent));
            output.Write(crc);
        }

        private static void WriteBigEndian(byte[] b, int offset, int value)
        {
            b[offset] = (byte)(value >> 24);
            b[offset + 1] = (byte)(value >> 16);
            b[offset + 2] = (byte)(value >> 8);
            b[offset + 3] = (byte)value;
        }
    }
}
