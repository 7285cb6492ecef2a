// Stand-in for the Android host: JavaCast, which here is a plain managed cast.
namespace Android.Runtime
{
    public static class JavaCastExtensions
    {
        public static TResult JavaCast<TResult>(this Java.Lang.Object instance) where TResult : class => instance as TResult;
    }
}
