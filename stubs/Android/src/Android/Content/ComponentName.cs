// Stand-in for the Android host: android.content.ComponentName, the package and class of an activity.
namespace Android.Content
{
    public class ComponentName : Java.Lang.Object
    {
        public ComponentName()
        {
        }

        public ComponentName(string packageName, string className)
        {
            PackageName = packageName;
            ClassName = className;
        }

        public string PackageName { get; }

        public string ClassName { get; }
    }
}
