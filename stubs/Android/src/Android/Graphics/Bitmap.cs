// Stand-in for the Android host: a bitmap of ARGB pixels in memory and a canvas that draws on it.
namespace Android.Graphics
{
    public sealed class Bitmap : Java.Lang.Object
    {
        private readonly int[] pixels;

        private Bitmap(int width, int height, Config config)
        {
            Width = width;
            Height = height;
            pixels = new int[width * height];
        }

        public int Width { get; }

        public int Height { get; }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
            {
                throw new ArgumentException("width and height must be > 0");
            }

            return new Bitmap(width, height, config);
        }

        /// <summary>
        /// A bitmap whose pixels are the given ARGB colours, row by row.
        /// </summary>
        public static Bitmap CreateBitmap(int[] colors, int width, int height, Config config)
        {
            var bitmap = CreateBitmap(width, height, config);
            Array.Copy(colors, bitmap.pixels, bitmap.pixels.Length);
            return bitmap;
        }

        public int GetPixel(int x, int y) => pixels[y * Width + x];

        internal void SetPixel(int x, int y, int color) => pixels[y * Width + x] = color;

        public sealed class Config : Java.Lang.Object
        {
            public static readonly Config Argb8888 = new Config();

            private Config()
            {
            }
        }
    }

    public class Canvas : Java.Lang.Object
    {
        public Canvas(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        internal Bitmap Bitmap { get; }

        /// <summary>
        /// Sets each pixel of the rectangle that lies on the bitmap to the colour given for its place in the rectangle.
        /// </summary>
        internal void Fill(Rect bounds, Func<int, int, int> colorAt)
        {
            for (int y = Math.Max(bounds.Top, 0); y < Math.Min(bounds.Bottom, Bitmap.Height); y++)
            {
                for (int x = Math.Max(bounds.Left, 0); x < Math.Min(bounds.Right, Bitmap.Width); x++)
                {
                    Bitmap.SetPixel(x, y, colorAt(x - bounds.Left, y - bounds.Top));
                }
            }
        }
    }
}
