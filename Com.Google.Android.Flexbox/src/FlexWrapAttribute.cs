/*
 * Managed attribute mapped to the Java com.google.android.flexbox.FlexWrap annotation through
 * AnnotationAttribute. It has no fields and a single parameterless constructor.
 */
namespace Com.Google.Android.Flexbox;

[global::Android.Runtime.AnnotationAttribute("com.google.android.flexbox.FlexWrap")]
/// <java-name>
/// com/google/android/flexbox/FlexWrap
/// </java-name>
[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Naming Conventions", "XS0017:Attribute names should end with 'Attribute'", Justification="Type is not directly usable from Java source.")]
public class FlexWrapAttribute : global::System.Attribute
{
    public FlexWrapAttribute()
    {
    }
}
