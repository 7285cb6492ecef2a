// Stand-in for the Android host: the runtime map between Java and managed type names.
namespace Java.Interop
{
    public static class TypeManager
    {
        public static void RegisterPackages(string[] packages, Converter<string, Type>[] lookups) { }

        public static string LookupTypeMapping(string[] mappings, string javaType) => null;
    }
}
