using System.Collections;
using System.Globalization;
using System.Reflection;

namespace Daldevel.Utils
{
    /// <summary>
    /// General extension methods for sequences, dictionaries, objects and URIs.
    /// </summary>
    public static class ExtensionUtils
    {
        /// <summary>
        /// Appends the public readable properties of the object as query parameters, e.g.
        /// new { PageSize = 10 } gives "?PageSize=10". Null values are left out, a sequence adds
        /// the name once per item, and values are written with the invariant culture.
        /// </summary>
        public static Uri AddQueryParams(this Uri uri, object parameters)
        {
            if (parameters == null)
            {
                return uri;
            }

            var pairs = new List<string>();

            foreach (PropertyInfo property in parameters.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }

                object value = property.GetValue(parameters);
                IEnumerable values = value is IEnumerable sequence && value is not string ? sequence : new[] { value };

                foreach (object item in values)
                {
                    if (item != null)
                    {
                        pairs.Add(Uri.EscapeDataString(property.Name) + "=" + Uri.EscapeDataString(FormatQueryValue(item)));
                    }
                }
            }

            if (pairs.Count == 0)
            {
                return uri;
            }

            var builder = new UriBuilder(uri);
            string query = builder.Query.TrimStart('?');
            builder.Query = string.IsNullOrEmpty(query) ? string.Join("&", pairs) : query + "&" + string.Join("&", pairs);

            return builder.Uri;
        }

        /// <summary>
        /// Copies every entry of the source into the dictionary; a key already present takes the
        /// source's value. A null source adds nothing.
        /// </summary>
        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> source)
        {
            if (source == null)
            {
                return;
            }

            // A copy is walked so that adding a dictionary to itself does not break the loop.
            foreach (KeyValuePair<TKey, TValue> pair in source.ToList())
            {
                dictionary[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// Runs the action on each item in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// The value of the named public property, or null when the object has no such property.
        /// </summary>
        public static object GetPropertyValue(this object source, string propertyName)
        {
            PropertyInfo property = source?.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);

            return property != null && property.CanRead ? property.GetValue(source) : null;
        }

        /// <summary>
        /// Sets the named public property. A missing or read-only property throws, so a wrong
        /// name is not silently lost.
        /// </summary>
        public static void SetPropertyValue(this object target, string propertyName, object value)
        {
            ArgumentNullException.ThrowIfNull(target);

            PropertyInfo property = target.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);

            if (property == null || !property.CanWrite)
            {
                throw new ArgumentException($"'{target.GetType().Name}' has no writable property '{propertyName}'.", nameof(propertyName));
            }

            property.SetValue(target, value);
        }

        private static string FormatQueryValue(object value)
        {
            return value switch
            {
                bool b => b ? "true" : "false",
                DateTime d => d.ToString("o", CultureInfo.InvariantCulture),
                DateTimeOffset d => d.ToString("o", CultureInfo.InvariantCulture),
                IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
                _ => value.ToString()
            };
        }
    }
}
