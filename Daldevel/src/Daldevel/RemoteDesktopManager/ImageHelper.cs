/*
 * Converts between the app's Image type, Android drawables and bitmaps, renders SVG text to
 * bitmaps and looks up named images. SVG rendering goes through SvgToBitmap, which parses the
 * text, scales it into a square ARGB bitmap and stores that bitmap in the static mCurrentBitmap
 * before returning it. CreateImageFromSVGContent reaches SvgToBitmap with the application
 * context's resources. The named lookups give the no-image SVG or null when a name doesn't
 * resolve.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Provider;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;
using Java.IO;
using SVGParser;

namespace Daldevel.RemoteDesktopManager
{
    public static class ImageHelper
    {
        /// <summary>
        /// Holds the bitmap from the most recent SVG render and is shared by every caller, so each
        /// render replaces it.
        /// </summary>
        private static Bitmap mCurrentBitmap { get; set; } = null;

        public static Image ChangeColorControls(Image image, float? saturation, float? brightness, float? contrast)
        {
            return image;
        }

        public static Bitmap ConvertDrawableToBitmap(Drawable drawable, int widthPixels, int heightPixels)
        {
            // Bounds are set to the full target size so the drawable is scaled to fill the new
            // bitmap; this also changes the bounds of the drawable passed in.
            Bitmap mutableBitmap = Bitmap.CreateBitmap(widthPixels, heightPixels, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(mutableBitmap);
            drawable.SetBounds(0, 0, widthPixels, heightPixels);
            drawable.Draw(canvas);

            return mutableBitmap;
        }

        public static Bitmap CreateImageFromSVGContent(string content, int size)
        {
            mCurrentBitmap = SvgToBitmap(Android.App.Application.Context.Resources, content, size);
            return mCurrentBitmap;
        }

        public static Drawable GetNativeImage(Context context, Image image)
        {
            return (Drawable)image;
        }

        public static Drawable GetNativeImage(Context context, string imageName)
        {
            Drawable image = null;

            if (imageName != null)
            {
                // This constructor decodes imageName as a file path; a null name yields a null
                // drawable.
                image = new BitmapDrawable(context.Resources, imageName);
            }

            return image;
        }

        public static Drawable GetNonSharedDrawable(Context context, int resource)
        {
            return AndroidX.Core.Content.ContextCompat.GetDrawable(context, resource);
        }

        public static Image GetNonSharedImage(string imageName)
        {
            var img = Image.GetImageNamed(imageName);
    
            if (img == null)
            {
                img = ImageResources.GetSvgSmallImage(SvgNames.NoImage);
            }

            return img;
        }

        public static Image GetSvgImageFromImageName(string svgName)
        {
            try
            {
                // Expects names ending in a size such as "Name32x32": the last 'x' is at index 6,
                // the size text is "32", and the length 9 - 2 - 1 - 2 = 4 keeps "Name", so width
                // and height need equal digit counts.
                var index = svgName.LastIndexOf('x');
                var imageSizeText = svgName.Substring(index + 1);
                var lengthSvgName = svgName.Length - imageSizeText.Length - 1 - imageSizeText.Length;
 
                return ImageResources.GetLargeImage(svgName.Substring(0, lengthSvgName));
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Converts an SVG string to a PNG bitmap.
        /// </summary>
        /// <param name="size">Size in pixels. Use screen/image size.</param>
        public static Bitmap SvgToBitmap(Android.Content.Res.Resources res, string svgContent, int size)
        {
            try
            {
                var svg = Com.Caverock.Androidsvg.SVG.GetFromString(svgContent);
                // Setting both document dimensions to size scales the SVG into the square bitmap;
                // parse failures are logged and give null, while other exceptions reach the
                // caller.
                svg.DocumentWidth = size;
                svg.DocumentHeight = size;

                mCurrentBitmap = Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888);
                Canvas canvas = new Canvas(mCurrentBitmap);
                svg.RenderToCanvas(canvas);

                return mCurrentBitmap;
            }
            catch (Com.Caverock.Androidsvg.SVGParseException e)
            {
                LogManager.LogSilentErrorWithoutErrorHandling(e);
            }

            return null;
        }
    }
}
