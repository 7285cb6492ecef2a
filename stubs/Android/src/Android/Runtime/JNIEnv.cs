// Stand-in for the Android host: raw JNI calls. No JVM is here, so each does nothing and returns the default.
namespace Android.Runtime
{
    public static class JNIEnv
    {
        public static bool IsInstanceOf(IntPtr obj, IntPtr clazz) => false;

        public static string GetClassNameFromInstance(IntPtr jobject) => null;

        public static IntPtr GetObjectClass(IntPtr jobject) => IntPtr.Zero;

        public static IntPtr NewGlobalRef(IntPtr jobject) => IntPtr.Zero;

        public static void DeleteGlobalRef(IntPtr jobject) { }

        public static void DeleteLocalRef(IntPtr jobject) { }

        public static IntPtr GetMethodID(IntPtr kls, string name, string signature) => IntPtr.Zero;

        public static IntPtr CallObjectMethod(IntPtr jobject, IntPtr jmethod) => IntPtr.Zero;

        public static unsafe bool CallBooleanMethod(IntPtr jobject, IntPtr jmethod, JValue* parms) => false;

        public static int CallIntMethod(IntPtr jobject, IntPtr jmethod) => 0;

        /// <summary>
        /// This gives IntPtr.Zero even for a live object, whereas Android returns a local
        /// reference, so the result looks like a null handle.
        /// </summary>
        public static IntPtr ToLocalJniHandle(Java.Lang.Object value) => IntPtr.Zero;

        public static IntPtr NewString(string text) => IntPtr.Zero;

        public static string GetString(IntPtr value, JniHandleOwnership transfer) => null;
    }
}
