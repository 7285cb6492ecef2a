using System.Collections;
using System.Reflection;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// Tells whether a settings object still holds the values of a new instance, so the settings
    /// file can leave it out.
    /// </summary>
    internal static class SettingsDefaults
    {
        /// <summary>
        /// Compares every public read/write property that XML writes with the one of a new
        /// instance. Collections compare item by item; null and empty count as the same.
        /// </summary>
        public static bool IsDefault<T>(T value) where T : new()
        {
            var fresh = new T();

            foreach (var property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0 || property.IsDefined(typeof(XmlIgnoreAttribute)))
                {
                    continue;
                }

                var current = property.GetValue(value);
                var initial = property.GetValue(fresh);

                if (current is IEnumerable currentItems && current is not string)
                {
                    var initialItems = initial as IEnumerable ?? Array.Empty<object>();

                    if (!currentItems.Cast<object>().SequenceEqual(initialItems.Cast<object>()))
                    {
                        return false;
                    }
                }
                else if (current == null && initial is IEnumerable emptyItems && initial is not string)
                {
                    if (emptyItems.Cast<object>().Any())
                    {
                        return false;
                    }
                }
                else if (!Equals(current, initial))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
