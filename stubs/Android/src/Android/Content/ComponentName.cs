// Stand-in for the Android host: android.content.ComponentName (only the type is used).
namespace Android.Content
{
    public class ComponentName : Java.Lang.Object
    {
    }
}
