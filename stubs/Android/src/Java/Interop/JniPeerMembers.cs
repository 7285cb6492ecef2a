// Stand-in for the Android host: the JNI members of a bound Java class. No JVM is here, so each
// call does nothing and returns the default value; the last one made on a thread is kept in
// LastInvoked as "<java type>.<member id>", e.g. "com/google/android/flexbox/FlexLine.getCrossSize.()I".
namespace Java.Interop
{
    public class JniPeerMembers
    {
        [ThreadStatic]
        public static string LastInvoked;

        public JniPeerMembers(string jniPeerTypeName, Type managedPeerType)
        {
            JniPeerTypeName = jniPeerTypeName;
            ManagedPeerType = managedPeerType;
            InstanceMethods = new JniInstanceMethods(this);
            StaticMethods = new JniStaticMethods(this);
            StaticFields = new JniStaticFields(this);
        }

        public string JniPeerTypeName { get; }

        public Type ManagedPeerType { get; }

        /// <summary>
        /// This is a fresh JniType unrelated to the type name, whereas Java.Interop looks up the
        /// named Java class.
        /// </summary>
        public JniType JniPeerType { get; } = new JniType();

        public JniInstanceMethods InstanceMethods { get; }

        public JniStaticMethods StaticMethods { get; }

        public JniStaticFields StaticFields { get; }

        void Record(string encodedMember) => LastInvoked = JniPeerTypeName + "." + encodedMember;

        public sealed class JniInstanceMethods
        {
            readonly JniPeerMembers members;

            internal JniInstanceMethods(JniPeerMembers members) => this.members = members;

            public unsafe JniObjectReference StartCreateInstance(string constructorSignature, Type declaringType, JniArgumentValue* parameters)
            {
                members.Record(constructorSignature);
                // The reference returned has a zero handle, where Java.Interop returns one to the
                // newly allocated Java object.
                return default;
            }

            public unsafe void FinishCreateInstance(string constructorSignature, Java.Lang.Object self, JniArgumentValue* parameters)
            {
                members.Record(constructorSignature);
            }

            public int InvokeVirtualInt32Method(string encodedMember, Java.Lang.Object self, JniArgumentValue[] parameters)
            {
                members.Record(encodedMember);
                return 0;
            }

            public float InvokeVirtualSingleMethod(string encodedMember, Java.Lang.Object self, JniArgumentValue[] parameters)
            {
                members.Record(encodedMember);
                return 0;
            }
        }

        public sealed class JniStaticMethods
        {
            readonly JniPeerMembers members;

            internal JniStaticMethods(JniPeerMembers members) => this.members = members;

            public unsafe void InvokeVoidMethod(string encodedMember, JniArgumentValue* parameters)
            {
                members.Record(encodedMember);
            }
        }

        public sealed class JniStaticFields
        {
            readonly JniPeerMembers members;

            internal JniStaticFields(JniPeerMembers members) => this.members = members;

            public bool GetBooleanValue(string encodedMember)
            {
                members.Record(encodedMember);
                return false;
            }
        }
    }
}
