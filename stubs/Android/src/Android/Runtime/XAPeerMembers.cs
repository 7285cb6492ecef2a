// Stand-in for the Android host: the JNI members of a class bound for .NET for Android.
namespace Android.Runtime
{
    public class XAPeerMembers : global::Java.Interop.JniPeerMembers
    {
        public XAPeerMembers(string jniPeerTypeName, Type managedPeerType) : base(jniPeerTypeName, managedPeerType) { }
    }
}
