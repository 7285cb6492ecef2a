/*
 * Exposes the Java BuildConfig class of the com.daldevel.metareflectors library to managed code.
 * The build constants are copied into C# as const values, so reading them never calls into Java.
 * Debug, by contrast, is read from the Java static field on every access. The shared static
 * _members table is built once from the JNI class name and the managed type. It backs every
 * property and constructor here, supplying the class handle and the peer type that the
 * Java.Lang.Object base uses to route calls.
 */
using System;

namespace Com.Daldevel.Metareflectors {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.daldevel.metareflectors']/class[@name='BuildConfig']"
	[global::Android.Runtime.RegisterAttribute ("com/daldevel/metareflectors/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.daldevel.metareflectors']/class[@name='BuildConfig']/field[@name='DEBUG']"
		[global::Android.Runtime.Register ("DEBUG")]
		public static bool Debug {
			get {
				// Reads the static field through JNI on each call. The key pairs the field name
				// with its JNI type descriptor, where Z means boolean, so the descriptor must
				// match the Java field's type.
				return _members.StaticFields.GetBooleanValue ("DEBUG.Z");
			}
		}

		// Metadata.xml XPath field reference: path="/api/package[@name='com.daldevel.metareflectors']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
		[global::Android.Runtime.Register ("BUILD_TYPE")]
		public const string BuildType = (string) "debug";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.daldevel.metareflectors']/class[@name='BuildConfig']/field[@name='LIBRARY_PACKAGE_NAME']"
		[global::Android.Runtime.Register ("LIBRARY_PACKAGE_NAME")]
		public const string LibraryPackageName = (string) "com.daldevel.metareflectors";

		// Metadata.xml XPath field reference: path="/api/package[@name='com.daldevel.metareflectors']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
		[global::Android.Runtime.Register ("VERSION_CODE")]
		public const int VersionCode = (int) 1;

		// Metadata.xml XPath field reference: path="/api/package[@name='com.daldevel.metareflectors']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
		[global::Android.Runtime.Register ("VERSION_NAME")]
		public const string VersionName = (string) "1.0";

		internal static new IntPtr class_ref {
			get {
				// Returns the JNI handle of the Java class that _members resolved, the same handle
				// that ThresholdClass reports.
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Single table of this class's JNI members, keyed by the JNI class name, through which
		/// every field read, property and constructor call is routed.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/daldevel/metareflectors/BuildConfig", typeof (BuildConfig));

		/// <summary>
		/// Wraps an existing Java reference, and transfer tells the base whether this wrapper takes
		/// ownership of that handle.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.daldevel.metareflectors']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe BuildConfig () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java instance is already bound, so returning here keeps one
			// wrapper from creating a second Java object.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// StartCreateInstance obtains a Java object for this runtime type, SetHandle takes
			// ownership of its local reference, and FinishCreateInstance completes the ()V
			// constructor with the wrapper already bound.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			SetHandle (__r.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}
	}
}
