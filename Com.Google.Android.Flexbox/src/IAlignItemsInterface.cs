// The binding's AlignItems annotation interface, which IAlignItemsInvoker implements.
namespace Com.Google.Android.Flexbox {

	[global::Android.Runtime.Register ("com/google/android/flexbox/AlignItems", "", "Com.Google.Android.Flexbox.IAlignItemsInvoker")]
	public interface IAlignItems : global::Java.Lang.Annotation.IAnnotation {
	}
}
