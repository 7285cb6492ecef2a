/*
 * Empty marker attribute that the Annotation attribute ties to Java's AlignItems annotation.
 */
namespace Com.Google.Android.Flexbox;

[global::Android.Runtime.Annotation ("com.google.android.flexbox.AlignItems")]
public class AlignItemsAttribute : global::System.Attribute {
}
