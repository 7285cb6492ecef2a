/*
 * Gives managed code access to the Java MetaReflectorControl class, whose static method takes an
 * Android ComponentName and passes it to Java. Calls go through the static _members table, which
 * resolves the Java class once. That table is shared by the class handle, the threshold properties
 * and both constructors. The protected handle constructor lets subclasses wrap existing Java
 * objects. The public constructor creates a new Java instance with the same start, bind and finish
 * sequence that BuildConfig uses.
 */
using System;

namespace Com.Daldevel.Metareflectors {

	// Metadata.xml XPath class reference: path="/api/package[@name='com.daldevel.metareflectors']/class[@name='MetaReflectorControl']"
	[global::Android.Runtime.RegisterAttribute ("com/daldevel/metareflectors/MetaReflectorControl", DoNotGenerateAcw=true)]
	public class MetaReflectorControl : global::Java.Lang.Object {
		internal static new IntPtr class_ref {
			get {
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

		static readonly global::Java.Interop.JniPeerMembers _members = new global::Android.Runtime.XAPeerMembers ("com/daldevel/metareflectors/MetaReflectorControl", typeof (MetaReflectorControl));

		/// <summary>
		/// Protected, so subclasses can wrap an existing Java reference under the given ownership
		/// rule.
		/// </summary>
		protected MetaReflectorControl (IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.daldevel.metareflectors']/class[@name='MetaReflectorControl']/constructor[@name='MetaReflectorControl' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe MetaReflectorControl () : base (IntPtr.Zero, global::Android.Runtime.JniHandleOwnership.DoNotTransfer)
		{
			// Skips creation when the handle is already set, so one wrapper never gets two Java
			// objects.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			var __r = _members.InstanceMethods.StartCreateInstance ("()V", this.GetType (), null);
			SetHandle (__r.Handle, global::Android.Runtime.JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.daldevel.metareflectors']/class[@name='MetaReflectorControl']/method[@name='SamsungMetaKeyCapture' and count(parameter)=1 and parameter[1][@type='android.content.ComponentName']]"
		[global::Android.Runtime.Register ("SamsungMetaKeyCapture", "(Landroid/content/ComponentName;)V", "")]
		public static unsafe void SamsungMetaKeyCapture (global::Android.Content.ComponentName? activityComponent)
		{
			try {
				 // One-slot argument buffer on the stack. A null component is passed as a zero
				 // handle, which Java receives as null.
				 Java.Interop.JniArgumentValue* __args = stackalloc Java.Interop.JniArgumentValue [1];
				__args [0] = new global::Java.Interop.JniArgumentValue ((activityComponent == null) ? IntPtr.Zero : ((global::Java.Lang.Object) activityComponent).Handle);
				// Invokes the static void method by its name plus JNI signature, so this key must
				// match the Java method exactly.
				_members.StaticMethods.InvokeVoidMethod ("SamsungMetaKeyCapture.(Landroid/content/ComponentName;)V", __args);
			} finally {
				// Keeps the component wrapper reachable until the call returns, so its Java handle
				// is not released mid-call.
				global::System.GC.KeepAlive (activityComponent);
			}
		}
	}
}
