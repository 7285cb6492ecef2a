// Stand-in for the Android host: a JNI object reference (only its raw handle).
namespace Java.Interop
{
    public struct JniObjectReference
    {
        public IntPtr Handle { get; }
    }
}
