// Stand-in for the Android host: one argument of a raw JNI call.
namespace Android.Runtime
{
    public struct JValue
    {
        readonly IntPtr l;

        public JValue(Java.Lang.Object value)
        {
            l = value == null ? IntPtr.Zero : value.Handle;
        }
    }
}
