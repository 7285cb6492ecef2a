// Stand-in for the Android host: wraps a managed callback for registration with Java.
namespace Android.Runtime
{
    public static class JNINativeWrapper
    {
        public static Delegate CreateDelegate(Delegate dlg) => dlg;
    }
}
