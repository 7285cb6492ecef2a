// Stand-in for the Android host: AndroidX fragments, their manager and the fragment activity.
namespace AndroidX.Fragment.App
{
    public class Fragment : Java.Lang.Object
    {
    }

    public class FragmentManager : Java.Lang.Object
    {
        public IList<Fragment> Fragments { get; } = new List<Fragment>();

        public bool IsDestroyed { get; set; }
    }

    public class FragmentActivity : Android.App.Activity
    {
        public FragmentManager SupportFragmentManager { get; } = new FragmentManager();
    }
}
