// Stand-in for the Android host: drawables that keep their bounds and colour filter and draw on a canvas.
// A colour drawable fills its bounds; a bitmap drawable draws its bitmap scaled to its bounds.
namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; private set; } = new Rect(0, 0, 0, 0);

        public ColorFilter ColorFilter { get; private set; }

        public void SetBounds(int left, int top, int right, int bottom)
        {
            Bounds = new Rect(left, top, right, bottom);
        }

        public void SetColorFilter(ColorFilter colorFilter)
        {
            ColorFilter = colorFilter;
        }

        /// <summary>
        /// A plain drawable has nothing to draw.
        /// </summary>
        public virtual void Draw(Canvas canvas)
        {
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }

        public override void Draw(Canvas canvas) => canvas.Fill(Bounds, (x, y) => Color);
    }

    public class BitmapDrawable : Drawable
    {
        /// <summary>
        /// Opens the image file; no image decoder is here, so a PNG gives a blank bitmap of its
        /// size and any other file, or none, gives no bitmap.
        /// </summary>
        public BitmapDrawable(Content.Res.Resources res, string filepath)
        {
            try
            {
                using var stream = System.IO.File.OpenRead(filepath);
                var header = new byte[24];
                if (stream.Read(header, 0, header.Length) == header.Length && header[1] == 'P' && header[2] == 'N' && header[3] == 'G')
                {
                    Bitmap = Bitmap.CreateBitmap(System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(16)), System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian(header.AsSpan(20)), Bitmap.Config.Argb8888);
                }
            }
            catch (Exception)
            {
                // As on Android, a file that cannot be read leaves the drawable without a bitmap.
                Bitmap = null;
            }
        }

        public BitmapDrawable(Content.Res.Resources res, Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public override void Draw(Canvas canvas)
        {
            if (Bitmap != null && Bounds.Width() > 0 && Bounds.Height() > 0)
            {
                canvas.Fill(Bounds, (x, y) => Bitmap.GetPixel(x * Bitmap.Width / Bounds.Width(), y * Bitmap.Height / Bounds.Height()));
            }
        }
    }
}

namespace Android.Graphics
{
    public class ColorFilter : Java.Lang.Object
    {
    }
}
