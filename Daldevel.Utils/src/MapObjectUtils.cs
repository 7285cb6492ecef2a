using System.Reflection;

namespace Daldevel.Utils
{
    public static class MapObjectUtils
    {
        /// <summary>
        /// Copies every public property that can be both read and written from the source onto
        /// the target, so that references held to the target see the source's values.
        /// </summary>
        public static void Map<T>(T source, T target)
        {
            if (source == null || target == null)
            {
                return;
            }

            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, property.GetValue(source));
                }
            }
        }
    }
}
