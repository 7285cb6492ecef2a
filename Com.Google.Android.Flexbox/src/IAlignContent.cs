/*
 * Exposes the flexbox AlignContent integer constants through an obsolete abstract class. It also
 * provides an invoker that wraps a Java object implementing the AlignContent annotation interface,
 * so managed code can call its annotationType, equals, hashCode and toString. The invoker checks
 * the handle's Java type before construction and keeps a global reference to the object's runtime
 * class. It looks up each of the four Java method IDs against that class on first use. Static
 * handler methods create cached delegates that route Java calls to the managed implementation,
 * resolving the peer from the JNI handle without taking ownership of it.
 */
using System;
using Android.Runtime;

namespace Com.Google.Android.Flexbox {

	/// <summary>
	/// <para>Abstraction around AlignContent constants.</para>
	/// </summary>
	[Obsolete ("Use the 'Com.Google.Android.Flexbox.IAlignContent' type. This class will be removed in a future release.", false)]
	/// <java-name>
	/// com/google/android/flexbox/AlignContent
	/// </java-name>
	[global::Android.Runtime.Register ("com/google/android/flexbox/AlignContent", DoNotGenerateAcw=true)]
	public abstract class AlignContent : global::Java.Lang.Object {

		/// <summary>
		/// <para>Shows the items being centered.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignContent.Center'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("CENTER")]
		public const int Center = (int) 2;

		/// <summary>
		/// <para>Shows the items being at the end of the flexbox.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignContent.FlexEnd'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("FLEX_END")]
		public const int FlexEnd = (int) 1;

		/// <summary>
		/// <para>Shows the items being at the start of the flexbox.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignContent.FlexStart'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("FLEX_START")]
		public const int FlexStart = (int) 0;

		/// <summary>
		/// <para>Shows the items being evenly distributed, with half-size spaces on either end.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignContent.SpaceAround'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("SPACE_AROUND")]
		public const int SpaceAround = (int) 4;

		/// <summary>
		/// <para>Shows the items being evenly distributed within the FlexboxLayout.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignContent.SpaceBetween'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("SPACE_BETWEEN")]
		public const int SpaceBetween = (int) 3;

		/// <summary>
		/// <para>Stretches the items to fill the container.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignContent.Stretch'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("STRETCH")]
		public const int Stretch = (int) 5;

		/// <summary>
		/// The internal constructor stops code outside this assembly from deriving from the class.
		/// Its constants are FlexStart 0, FlexEnd 1, Center 2, SpaceBetween 3, SpaceAround 4 and
		/// Stretch 5.
		/// </summary>
		internal AlignContent () {}
	}

	/// <summary>
	/// Registered under the same Java name as the constants class above. It wraps a Java
	/// AlignContent object so it can be used through IAlignContent.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/flexbox/AlignContent", DoNotGenerateAcw=true)]
	internal class IAlignContentInvoker : global::Java.Lang.Object, IAlignContent {
		/// <summary>
		/// Static member table naming the Java AlignContent type. java_class_ref reads the Java
		/// class handle from it.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/google/android/flexbox/AlignContent", typeof (IAlignContentInvoker));

		/// <summary>
		/// Handle of the AlignContent type itself, used by Validate. Unlike class_ref, it is shared
		/// by every instance.
		/// </summary>
		static IntPtr java_class_ref {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			// Returns the wrapped object's own runtime class rather than the AlignContent type, so
			// calls resolve against the concrete Java class.
			get { return class_ref; }
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Global reference to the wrapped object's runtime class. It is created in the
		/// constructor, released in Dispose, and used to look up every method ID below.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Returns the managed object for a handle typed as IAlignContent, or null; new hides the
		/// inherited GetObject. transfer decides whether the handle's reference is taken over.
		/// </summary>
		public static new IAlignContent? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IAlignContent> (handle, transfer);
		}

		/// <summary>
		/// Runs as the base constructor's argument, so the type check happens before the wrapper
		/// takes the handle.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// Rejects any object that is not an instance of AlignContent, and names its actual
			// Java class in the InvalidCastException message.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.flexbox.AlignContent"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Guards against a double delete: the field is zeroed after the first release, so a
			// repeated Dispose skips the delete.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			// Base disposal runs last, after the class reference has been released.
			base.Dispose (disposing);
		}

		/// <summary>
		/// Validate runs first, so if it throws, no class reference is ever created.
		/// </summary>
		public IAlignContentInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// GetObjectClass returns a local reference that is valid only during this call. It is
			// promoted to a global reference for later method lookups, and the local one is then
			// freed.
			var lref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (lref);
			JNIEnv.DeleteLocalRef (lref);
		}

		/// <summary>
		/// Shared callback delegate for annotationType, created on the first handler request.
		/// </summary>
		static Delegate? cb_annotationType;
		static Delegate GetAnnotationTypeHandler ()
		{
			if (cb_annotationType is null)
				cb_annotationType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_AnnotationType);
			return cb_annotationType;
		}

		/// <summary>
		/// Entry point for Java calls to annotationType. It finds the managed peer and returns the
		/// peer's result to the Java caller as a new local JNI handle.
		/// </summary>
		static IntPtr n_AnnotationType (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.IAlignContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.AnnotationType ());
		}

		/// <summary>
		/// Per-instance cache of the annotationType method ID; zero means it has not been looked up
		/// yet.
		/// </summary>
		IntPtr id_annotationType;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/interface[@name='AlignContent']/method[@name='annotationType' and count(parameter)=0]"
		[global::Android.Runtime.Register ("annotationType", "()Ljava/lang/Class;", "GetAnnotationTypeHandler")]
		public unsafe global::Java.Lang.Class? AnnotationType ()
		{
			// IDs come from class_ref, so each invoker looks them up against its own object's
			// class, and only once.
			if (id_annotationType == IntPtr.Zero)
				id_annotationType = JNIEnv.GetMethodID (class_ref, "annotationType", "()Ljava/lang/Class;");
			// CallObjectMethod returns a local reference. TransferLocalRef hands it to the managed
			// Class wrapper, which then owns it.
			return global::Java.Lang.Object.GetObject<global::Java.Lang.Class> (JNIEnv.CallObjectMethod (Handle, id_annotationType), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate? cb_equals_Ljava_lang_Object_;
		static Delegate GetEquals_Ljava_lang_Object_Handler ()
		{
			if (cb_equals_Ljava_lang_Object_ is null)
				cb_equals_Ljava_lang_Object_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_Equals_Ljava_lang_Object_);
			return cb_equals_Ljava_lang_Object_;
		}

		static bool n_Equals_Ljava_lang_Object_ (IntPtr jnienv, IntPtr native__this, IntPtr native_obj)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.IAlignContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The argument may be null or any Java object. DoNotTransfer leaves its reference with
			// the caller.
			var obj = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_obj, JniHandleOwnership.DoNotTransfer);
			return __this.Equals (obj);
		}

		IntPtr id_equals_Ljava_lang_Object_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/interface[@name='AlignContent']/method[@name='equals' and count(parameter)=1 and parameter[1][@type='java.lang.Object']]"
		[global::Android.Runtime.Register ("equals", "(Ljava/lang/Object;)Z", "GetEquals_Ljava_lang_Object_Handler")]
		public unsafe bool Equals (global::Java.Lang.Object? obj)
		{
			if (id_equals_Ljava_lang_Object_ == IntPtr.Zero)
				id_equals_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "equals", "(Ljava/lang/Object;)Z");
			// A single JValue on the stack holds the one argument for the JNI call.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (obj);
			// Equality is decided by the Java object's equals, not by managed reference
			// comparison.
			return JNIEnv.CallBooleanMethod (Handle, id_equals_Ljava_lang_Object_, __args);
		}

		static Delegate? cb_hashCode;
		static Delegate GetGetHashCodeHandler ()
		{
			if (cb_hashCode is null)
				cb_hashCode = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetHashCode);
			return cb_hashCode;
		}

		static int n_GetHashCode (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.IAlignContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The peer's int hash code goes straight back to Java, since an int needs no handle
			// conversion.
			return __this.GetHashCode ();
		}

		IntPtr id_hashCode;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/interface[@name='AlignContent']/method[@name='hashCode' and count(parameter)=0]"
		[global::Android.Runtime.Register ("hashCode", "()I", "GetGetHashCodeHandler")]
		public unsafe int GetHashCode ()
		{
			// hashCode takes no arguments and returns an int, so this call needs no argument
			// buffer or reference handling.
			if (id_hashCode == IntPtr.Zero)
				id_hashCode = JNIEnv.GetMethodID (class_ref, "hashCode", "()I");
			return JNIEnv.CallIntMethod (Handle, id_hashCode);
		}

		static Delegate? cb_toString;
		static Delegate GetToStringHandler ()
		{
			if (cb_toString is null)
				cb_toString = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_ToString);
			return cb_toString;
		}

		static IntPtr n_ToString (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.IAlignContent> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// NewString builds a Java string from the managed result and hands it back to the Java
			// caller.
			return JNIEnv.NewString (__this.ToString ());
		}

		IntPtr id_toString;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/interface[@name='AlignContent']/method[@name='toString' and count(parameter)=0]"
		[global::Android.Runtime.Register ("toString", "()Ljava/lang/String;", "GetToStringHandler")]
		public unsafe string? ToString ()
		{
			if (id_toString == IntPtr.Zero)
				id_toString = JNIEnv.GetMethodID (class_ref, "toString", "()Ljava/lang/String;");
			// GetString converts the returned Java string to a managed string. TransferLocalRef
			// has the local reference released after the conversion.
			return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_toString), JniHandleOwnership.TransferLocalRef);
		}

	}
}
