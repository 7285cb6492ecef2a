/*
 * Managed attribute mapped to the Java com.google.android.flexbox.FlexDirection annotation through
 * AnnotationAttribute. It holds no fields, and its only constructor takes no arguments.
 */
namespace Com.Google.Android.Flexbox;

[global::Android.Runtime.AnnotationAttribute("com.google.android.flexbox.FlexDirection")]
/// <java-name>
/// com/google/android/flexbox/FlexDirection
/// </java-name>
[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Naming Conventions", "XS0017:Attribute names should end with 'Attribute'", Justification="Type is not directly usable from Java source.")]
public class FlexDirectionAttribute : global::System.Attribute
{
    public FlexDirectionAttribute()
    {
    }
}
