// Stand-in for the Android host: ties a managed attribute to a Java annotation.
namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AnnotationAttribute : Attribute
    {
        public AnnotationAttribute(string javaName)
        {
            JavaName = javaName;
        }

        public string JavaName { get; }
    }
}
