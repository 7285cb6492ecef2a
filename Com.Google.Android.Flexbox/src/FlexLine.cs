/*
 * Wraps a Java flex line object and exposes its read-only layout values as managed properties:
 * cross size, main size, first index, two item counts, and the grow and shrink totals. Each
 * property getter calls the matching Java getter through the shared static member table, keyed by
 * method name and JNI signature. Each property also has a static handler that builds and caches a
 * delegate for the runtime to register, so a Java call to that getter reaches the managed property
 * of the peer object. The sole constructor takes an existing Java reference, so every instance
 * wraps a Java object that already exists.
 */
using System;
using Android.Runtime;

namespace Com.Google.Android.Flexbox {

	/// <summary>
	/// <para>A FlexLine representing a single flex line in a FlexboxLayout container.</para>
	/// </summary>
	/// <java-name>
	/// com/google/android/flexbox/FlexLine
	/// </java-name>
	[global::Android.Runtime.Register ("com/google/android/flexbox/FlexLine", DoNotGenerateAcw=true)]
	public class FlexLine : global::Java.Lang.Object {

		/// <summary>
		/// Cached callback delegate for getCrossSize. It stays null until GetGetCrossSizeHandler
		/// first runs, and is then reused for every later request.
		/// </summary>
		static Delegate? cb_getCrossSize;
		/// <summary>
		/// Reads the line's cross size from the Java object. The property is virtual, and the
		/// registered handler reads it back, so Java callers see a managed override if one exists.
		/// </summary>
		public virtual int CrossSize {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/class[@name='FlexLine']/method[@name='getCrossSize' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getCrossSize", "()I", "GetGetCrossSizeHandler")]
			get {
				const string __id = "getCrossSize.()I";
				// Dispatches virtually on the Java side, so a Java subclass that overrides
				// getCrossSize supplies the value. The null means no arguments are passed.
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		/// <summary>
		/// Named in the Register attribute above, this returns the delegate that lets Java invoke
		/// n_GetCrossSize. The null check means the delegate is built once and then shared by all
		/// instances.
		/// </summary>
		static Delegate GetGetCrossSizeHandler ()
		{
			if (cb_getCrossSize is null)
				cb_getCrossSize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetCrossSize);
			return cb_getCrossSize;
		}

		/// <summary>
		/// Native entry point for Java calls to getCrossSize. jnienv is the JNI environment, and
		/// native__this is the handle of the Java object being called.
		/// </summary>
		static int n_GetCrossSize (IntPtr jnienv, IntPtr native__this)
		{
			// Finds the managed peer for the Java handle. DoNotTransfer leaves ownership of the
			// incoming reference with the caller, so the peer does not release it.
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.FlexLine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			// Reading the virtual property means a managed override, if present, supplies the
			// value returned to Java rather than the Java getter.
			return __this.CrossSize;
		}

		static Delegate? cb_getFirstIndex;
		/// <summary>
		/// Index of the line's first item, read from the Java getFirstIndex getter in the same way
		/// as CrossSize.
		/// </summary>
		public virtual int FirstIndex {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/class[@name='FlexLine']/method[@name='getFirstIndex' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getFirstIndex", "()I", "GetGetFirstIndexHandler")]
			get {
				const string __id = "getFirstIndex.()I";
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		static Delegate GetGetFirstIndexHandler ()
		{
			if (cb_getFirstIndex is null)
				cb_getFirstIndex = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetFirstIndex);
			return cb_getFirstIndex;
		}

		static int n_GetFirstIndex (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.FlexLine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.FirstIndex;
		}

		static Delegate? cb_getItemCount;
		/// <summary>
		/// Item count reported by Java getItemCount. ItemCountNotGone reads a separate Java getter.
		/// </summary>
		public virtual int ItemCount {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/class[@name='FlexLine']/method[@name='getItemCount' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getItemCount", "()I", "GetGetItemCountHandler")]
			get {
				const string __id = "getItemCount.()I";
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		static Delegate GetGetItemCountHandler ()
		{
			if (cb_getItemCount is null)
				cb_getItemCount = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetItemCount);
			return cb_getItemCount;
		}

		static int n_GetItemCount (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.FlexLine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.ItemCount;
		}

		static Delegate? cb_getItemCountNotGone;
		/// <summary>
		/// Comes from getItemCountNotGone, a different Java call from the one ItemCount makes.
		/// </summary>
		public virtual int ItemCountNotGone {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/class[@name='FlexLine']/method[@name='getItemCountNotGone' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getItemCountNotGone", "()I", "GetGetItemCountNotGoneHandler")]
			get {
				const string __id = "getItemCountNotGone.()I";
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		static Delegate GetGetItemCountNotGoneHandler ()
		{
			if (cb_getItemCountNotGone is null)
				cb_getItemCountNotGone = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetItemCountNotGone);
			return cb_getItemCountNotGone;
		}

		static int n_GetItemCountNotGone (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.FlexLine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.ItemCountNotGone;
		}

		static Delegate? cb_getMainSize;
		/// <summary>
		/// Main size of the line from Java getMainSize, returned as an int without conversion.
		/// </summary>
		public virtual int MainSize {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/class[@name='FlexLine']/method[@name='getMainSize' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getMainSize", "()I", "GetGetMainSizeHandler")]
			get {
				const string __id = "getMainSize.()I";
				return _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
			}
		}

		static Delegate GetGetMainSizeHandler ()
		{
			if (cb_getMainSize is null)
				cb_getMainSize = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetMainSize);
			return cb_getMainSize;
		}

		static int n_GetMainSize (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.FlexLine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.MainSize;
		}

		static Delegate? cb_getTotalFlexGrow;
		/// <summary>
		/// This value is a float, so its signature ends in F and the call goes through
		/// InvokeVirtualSingleMethod instead of the int variant.
		/// </summary>
		public virtual float TotalFlexGrow {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/class[@name='FlexLine']/method[@name='getTotalFlexGrow' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getTotalFlexGrow", "()F", "GetGetTotalFlexGrowHandler")]
			get {
				const string __id = "getTotalFlexGrow.()F";
				return _members.InstanceMethods.InvokeVirtualSingleMethod (__id, this, null);
			}
		}

		static Delegate GetGetTotalFlexGrowHandler ()
		{
			// The delegate's float return type has to match the ()F signature of the Java method
			// it is registered for.
			if (cb_getTotalFlexGrow is null)
				cb_getTotalFlexGrow = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetTotalFlexGrow);
			return cb_getTotalFlexGrow;
		}

		static float n_GetTotalFlexGrow (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.FlexLine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.TotalFlexGrow;
		}

		static Delegate? cb_getTotalFlexShrink;
		/// <summary>
		/// Shrink total from getTotalFlexShrink, read the same float way as TotalFlexGrow.
		/// </summary>
		public virtual float TotalFlexShrink {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.flexbox']/class[@name='FlexLine']/method[@name='getTotalFlexShrink' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getTotalFlexShrink", "()F", "GetGetTotalFlexShrinkHandler")]
			get {
				const string __id = "getTotalFlexShrink.()F";
				return _members.InstanceMethods.InvokeVirtualSingleMethod (__id, this, null);
			}
		}

		static Delegate GetGetTotalFlexShrinkHandler ()
		{
			if (cb_getTotalFlexShrink is null)
				cb_getTotalFlexShrink = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, float>) n_GetTotalFlexShrink);
			return cb_getTotalFlexShrink;
		}

		static float n_GetTotalFlexShrink (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<global::Com.Google.Android.Flexbox.FlexLine> (jnienv, native__this, JniHandleOwnership.DoNotTransfer)!;
			return __this.TotalFlexShrink;
		}

		/// <summary>
		/// JNI handle of the FlexLine Java class, taken from the shared member table. The new
		/// keyword hides the inherited member of the same name.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Gives the base class this type's member table, which every property call above goes
		/// through.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the Java class handle of this binding to the base object; it is the same handle
		/// class_ref returns.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Reports the managed type recorded in the member table, which is FlexLine itself.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsable (global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerBrowsable (global::System.Diagnostics.DebuggerBrowsableState.Never)]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference. transfer tells the base class whether this wrapper
		/// takes over the reference or leaves it with the caller.
		/// </summary>
		protected FlexLine (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Built once when the class initialises, this ties the Java class name
		/// com/google/android/flexbox/FlexLine to FlexLine and backs every Java call in this class.
		/// </summary>
		static readonly global::Java.Interop.JniPeerMembers _members =			new global::Android.Runtime.XAPeerMembers ("com/google/android/flexbox/FlexLine", typeof (FlexLine));
	}
}
