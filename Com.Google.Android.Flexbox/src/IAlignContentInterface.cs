// The binding's AlignContent annotation interface, which IAlignContentInvoker implements.
namespace Com.Google.Android.Flexbox {

	[global::Android.Runtime.Register ("com/google/android/flexbox/AlignContent", "", "Com.Google.Android.Flexbox.IAlignContentInvoker")]
	public interface IAlignContent : global::Java.Lang.Annotation.IAnnotation {
	}
}
