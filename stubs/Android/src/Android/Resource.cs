// Stand-in for the Android host: the framework's own resource ids (android.R); the code only names the
// drawable group in a using line.
namespace Android
{
    public sealed class Resource
    {
        public sealed class Drawable
        {
        }
    }
}
