// Stand-in for the Android host: AndroidX ContextCompat, which asks the context for a drawable.
namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Android.Graphics.Drawables.Drawable GetDrawable(Android.Content.Context context, int id) => context.GetDrawable(id);
    }
}
