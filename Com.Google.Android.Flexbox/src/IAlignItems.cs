/*
 * Exposes the flexbox AlignItems integer constants through an obsolete abstract class. It also
 * provides an invoker that lets managed code call annotationType, equals, hashCode and toString on
 * a Java object implementing the AlignItems annotation interface. Construction first checks that
 * the handle is an AlignItems instance, then holds a global reference to the object's runtime
 * class until Dispose. Method IDs are looked up against that class the first time each method is
 * called and cached per instance. Static handlers build cached delegates through which Java calls
 * reach the managed peer, found from the JNI handle without taking ownership.
 */
using System;
using Android.Runtime;

namespace Com.Google.Android.Flexbox {

	/// <summary>
	/// <para>Abstraction around AlignItems constants.</para>
	/// </summary>
	[Obsolete ("Use the 'Com.Google.Android.Flexbox.IAlignItems' type. This class will be removed in a future release.", false)]
	/// <java-name>
	/// com/google/android/flexbox/AlignItems
	/// </java-name>
	[global::Android.Runtime.Register ("com/google/android/flexbox/AlignItems", DoNotGenerateAcw=true)]
	public abstract class AlignItems : global::Java.Lang.Object {

		/// <summary>
		/// <para>Shows the items being baseline aligned.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignItems.Baseline'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("BASELINE")]
		public const int Baseline = (int) 3;

		/// <summary>
		/// <para>Shows the items being centered.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignItems.Center'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("CENTER")]
		public const int Center = (int) 2;

		/// <summary>
		/// <para>Shows the items being at the end of the flexbox.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignItems.FlexEnd'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("FLEX_END")]
		public const int FlexEnd = (int) 1;

		/// <summary>
		/// <para>Shows the items being at the start of the flexbox.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignItems.FlexStart'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("FLEX_START")]
		public const int FlexStart = (int) 0;

		/// <summary>
		/// <para>Stretches the items to fill the container.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignItems.Stretch'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("STRETCH")]
		public const int Stretch = (int) 4;

		/// <summary>
		/// Only code in this assembly can derive from this class. Its constants are FlexStart 0,
		/// FlexEnd 1, Center 2, Baseline 3 and Stretch 4, with no space-distribution values.
		/// </summary>
		internal AlignItems () {}
	}

	/// <summary>
	/// Shares its Java name with the constants class above, and wraps a Java AlignItems object
	/// behind IAlignItems.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/flexbox/AlignItems", DoNotGenerateAcw=true)]
	internal class IAlignItemsInvoker : global::Java.Lang.Object, IAlignItems {
		/// <summary>
		/// One member table for the type, holding the Java name
		/// com/google/android/flexbox/AlignItems and the invoker type.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/google/android/flexbox/AlignItems", typeof (IAlignItemsInvoker));

		/// <summary>
		/// Class handle of AlignItems itself. Validate tests handles against it before any instance
		/// exists.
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
			// Uses the instance's runtime class rather than java_class_ref, so the base class sees
			// the concrete Java type.
			get { return class_ref; }
		}

		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Owned global reference to the wrapped object's class; it is zero before construction
		/// finishes and after Dispose.
		/// </summary>
		IntPtr class_ref;

		/// <summary>
		/// Gets or creates the managed object for a handle as IAlignItems. new hides the base
		/// GetObject, and the result is null when there is no object.
		/// </summary>
		public static new IAlignItems? GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return global::Java.Lang.Object.GetObject<IAlignItems> (handle, transfer);
		}

		/// <summary>
		/// Passed inline to the base constructor, so a handle of the wrong Java type never gets
		/// wrapped.
		/// </summary>
		static IntPtr Validate (IntPtr handle)
		{
			// The exception message names both the actual Java class and
			// com.google.android.flexbox.AlignItems.
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.google.android.flexbox.AlignItems"));
			return handle;
		}

		protected override void Dispose (bool disposing)
		{
			// Deletes the global reference only while one is held, and then zeroes the field so a
			// second Dispose does nothing here.
			if (this.class_ref != IntPtr.Zero)
				JNIEnv.DeleteGlobalRef (this.class_ref);
			this.class_ref = IntPtr.Zero;
			// Hands remaining cleanup to the base class once the class reference is gone.
			base.Dispose (disposing);
		}

		/// <summary>
		/// If Validate throws, the constructor body never runs and no global reference is taken.
		/// </summary>
		public IAlignItemsInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			// The local class reference returned here would not outlive this call. It is copied to
			// a global reference and then deleted.
			var lref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (lref);
			JNIEnv.DeleteLocalRef (lref);
		}

		/// <summary>
		/// Callback delegate for annotationType, built once on first request and shared by all
		/// instances.
		/// </summary>
		static Delegate? cb_annotationType;
		static Delegate GetAnnotationTypeHandler ()
		{
			if (cb_annotationType is null)
				cb_annotationType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_AnnotationType);
			return cb_annotationType;
		}

		/// <summary>
		/// Java calls to annotationType land here. The managed peer's Class result is returned as a
		/// local JNI handle.
		/// </summary>
		static IntPtr n_AnnotationType (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.IAlignItems> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return JNIEnv.ToLocalJniHandle (__this.AnnotationType ());
		}

		/// <summary>
		/// Cached annotationType method ID for this instance; IntPtr.Zero means it has not been
		/// looked up yet.
		/// </summary>
		IntPtr id_annotationType;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/interface[@name='AlignItems']/method[@name='annotationType' and count(parameter)=0]"
		[global::Android.Runtime.Register ("annotationType", "()Ljava/lang/Class;", "GetAnnotationTypeHandler")]
		public unsafe global::Java.Lang.Class? AnnotationType ()
		{
			if (id_annotationType == IntPtr.Zero)
				id_annotationType = JNIEnv.GetMethodID (class_ref, "annotationType", "()Ljava/lang/Class;");
			// The returned local reference is transferred to the Class wrapper, so this method
			// does not free it.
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
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.IAlignItems> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The compared object is looked up without taking ownership and may be null.
			var obj = global::Java.Lang.Object.GetObject<global::Java.Lang.Object> (native_obj, JniHandleOwnership.DoNotTransfer);
			return __this.Equals (obj);
		}

		IntPtr id_equals_Ljava_lang_Object_;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/interface[@name='AlignItems']/method[@name='equals' and count(parameter)=1 and parameter[1][@type='java.lang.Object']]"
		[global::Android.Runtime.Register ("equals", "(Ljava/lang/Object;)Z", "GetEquals_Ljava_lang_Object_Handler")]
		public unsafe bool Equals (global::Java.Lang.Object? obj)
		{
			if (id_equals_Ljava_lang_Object_ == IntPtr.Zero)
				id_equals_Ljava_lang_Object_ = JNIEnv.GetMethodID (class_ref, "equals", "(Ljava/lang/Object;)Z");
			// Stack storage for the single equals argument, passed to the JNI call as a pointer.
			JValue* __args = stackalloc JValue [1];
			__args [0] = new JValue (obj);
			// The Java object's own equals decides the result.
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
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.IAlignItems> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The peer's hash code is returned as is, because an int needs no JNI handle.
			return __this.GetHashCode ();
		}

		IntPtr id_hashCode;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/interface[@name='AlignItems']/method[@name='hashCode' and count(parameter)=0]"
		[global::Android.Runtime.Register ("hashCode", "()I", "GetGetHashCodeHandler")]
		public unsafe int GetHashCode ()
		{
			// No arguments and an int result, so the call goes directly through CallIntMethod.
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
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.IAlignItems> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// The managed string is turned into a new Java string for the Java caller.
			return JNIEnv.NewString (__this.ToString ());
		}

		IntPtr id_toString;
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/interface[@name='AlignItems']/method[@name='toString' and count(parameter)=0]"
		[global::Android.Runtime.Register ("toString", "()Ljava/lang/String;", "GetToStringHandler")]
		public unsafe string? ToString ()
		{
			if (id_toString == IntPtr.Zero)
				id_toString = JNIEnv.GetMethodID (class_ref, "toString", "()Ljava/lang/String;");
			// The Java result becomes a managed string, and TransferLocalRef has its local
			// reference freed.
			return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_toString), JniHandleOwnership.TransferLocalRef);
		}

	}
}
