// Stand-in for the Android host: one argument of a JNI call.
namespace Java.Interop
{
    public struct JniArgumentValue
    {
        readonly IntPtr l;

        public JniArgumentValue(IntPtr value)
        {
            l = value;
        }
    }
}
