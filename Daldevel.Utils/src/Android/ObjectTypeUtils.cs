using System.Reflection;

namespace Daldevel.Utils.Android
{
    public static class ObjectTypeUtils
    {
        /// <summary>
        /// Auto cast C# and Java objects, using the Instance property of a Java object to find its C# counterpart.
        /// </summary>
        public static T? Cast<T>(this Java.Lang.Object obj) where T : class
        {
            // Looks up a public property named "Instance" on the runtime type by reflection.
            // Returns null when there is no such property or the value is not a T.
            PropertyInfo? propInfo = obj.GetType().GetProperty("Instance");

            return propInfo != null ? propInfo.GetValue(obj, null) as T : null;
        }
    }
}
