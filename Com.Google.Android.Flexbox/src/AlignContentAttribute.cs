/*
 * Empty marker attribute that the Annotation attribute ties to Java's AlignContent annotation.
 */
namespace Com.Google.Android.Flexbox;

[global::Android.Runtime.Annotation ("com.google.android.flexbox.AlignContent")]
public class AlignContentAttribute : global::System.Attribute {
}
