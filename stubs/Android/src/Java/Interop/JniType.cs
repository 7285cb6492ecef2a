// Stand-in for the Android host: a Java class as seen through JNI.
namespace Java.Interop
{
    public class JniType
    {
        public JniObjectReference PeerReference { get; }
    }
}
