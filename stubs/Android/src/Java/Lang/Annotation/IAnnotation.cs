// Stand-in for the Android host: java.lang.annotation.Annotation.
namespace Java.Lang.Annotation
{
    public interface IAnnotation
    {
        Class AnnotationType();
    }
}
