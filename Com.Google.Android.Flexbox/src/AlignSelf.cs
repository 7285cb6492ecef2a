using System;
using Android.Runtime;

namespace Com.Google.Android.Flexbox {

	/// <summary>
	/// <para>Abstraction around AlignSelf constants.</para>
	/// </summary>
	[Obsolete ("Use the 'Com.Google.Android.Flexbox.IAlignSelf' type. This class will be removed in a future release.", false)]
	/// <java-name>
	/// com/google/android/flexbox/AlignSelf
	/// </java-name>
	[global::Android.Runtime.Register ("com/google/android/flexbox/AlignSelf", DoNotGenerateAcw=true)]
	public abstract class AlignSelf : global::Java.Lang.Object {

		/// <summary>
		/// <para>Indicates to use the AlignItems in FlexboxLayout.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignSelf.Auto'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("AUTO")]
		public const int Auto = (int) -1;

		/// <summary>
		/// <para>Shows the item being baseline aligned.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignSelf.Baseline'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("BASELINE")]
		public const int Baseline = (int) 3;

		/// <summary>
		/// <para>Shows the item being centered.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignSelf.Center'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("CENTER")]
		public const int Center = (int) 2;

		/// <summary>
		/// <para>Shows the item being at the end of the flexbox.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignSelf.FlexEnd'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("FLEX_END")]
		public const int FlexEnd = (int) 1;

		/// <summary>
		/// <para>Shows the item being at the start of the flexbox.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignSelf.FlexStart'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("FLEX_START")]
		public const int FlexStart = (int) 0;

		/// <summary>
		/// <para>Stretches the item to fill the container.</para>
		/// </summary>
		[Obsolete ("Use 'Com.Google.Android.Flexbox.IAlignSelf.Stretch'. This class will be removed in a future release.", false)]
		[global::Android.Runtime.Register ("STRETCH")]
		public const int Stretch = (int) 4;

		/// <summary>
		/// Internal constructor blocks outside subclassing; only the constants are for use, and
		/// Auto is -1 while the other values run from 0.
		/// </summary>
		internal AlignSelf () {}
	}
}
