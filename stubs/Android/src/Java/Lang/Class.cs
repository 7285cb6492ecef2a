// Stand-in for the Android host: java.lang.Class.
namespace Java.Lang
{
    public sealed class Class : Object
    {
    }
}
