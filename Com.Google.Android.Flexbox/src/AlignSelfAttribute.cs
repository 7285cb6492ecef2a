/*
 * Empty marker attribute that the Annotation attribute ties to Java's AlignSelf annotation.
 */
namespace Com.Google.Android.Flexbox;

[global::Android.Runtime.Annotation ("com.google.android.flexbox.AlignSelf")]
public class AlignSelfAttribute : global::System.Attribute {
}
