// Stand-in for the Android host: AndroidX popup menu, colour filters and display manager.
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public interface IMenuItem
    {
        Drawable Icon { get; }

        Java.Lang.ICharSequence TitleFormatted { get; }

        IMenuItem SetTitle(Java.Lang.ICharSequence title);

        IMenuItem SetIcon(Drawable icon);
    }

    public interface IMenu
    {
        int Size();

        IMenuItem GetItem(int index);
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class PopupMenu : Java.Lang.Object
    {
        /// <summary>
        /// This wraps a menu that already exists, whereas Android's PopupMenu is built from a
        /// context and an anchor view and creates its own empty menu.
        /// </summary>
        public PopupMenu(Android.Views.IMenu menu)
        {
            Menu = menu;
        }

        public Android.Views.IMenu Menu { get; }
    }
}

namespace AndroidX.Core.Graphics
{
    public enum BlendModeCompat
    {
        SrcAtop = 9,
    }

    public static class BlendModeColorFilterCompat
    {
        public static ColorFilter CreateBlendModeColorFilterCompat(int color, BlendModeCompat blendModeCompat) => new BlendModeColorFilter(color, blendModeCompat);

        private class BlendModeColorFilter : ColorFilter
        {
            public BlendModeColorFilter(int color, BlendModeCompat mode)
            {
                Color = color;
                Mode = mode;
            }

            public int Color { get; }

            public BlendModeCompat Mode { get; }
        }
    }
}

namespace AndroidX.Core.Hardware.Display
{
    public class DisplayManagerCompat : Java.Lang.Object
    {
        public static DisplayManagerCompat GetInstance(Android.Content.Context context) => new DisplayManagerCompat();

        public Android.Views.Display[] GetDisplays() => new[] { new Android.Views.Display() };
    }
}
