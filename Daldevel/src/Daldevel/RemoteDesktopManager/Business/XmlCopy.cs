/*
 * Deep-copies objects by writing them to XML and reading them back, caching one XmlSerializer per
 * runtime type.
 */
using System.Collections.Concurrent;
using System.Globalization;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>Deep copies of the entry's settings objects, made through their XML form.</summary>
    internal static class XmlCopy
    {
        private static readonly ConcurrentDictionary<Type, XmlSerializer> Serializers = new ConcurrentDictionary<Type, XmlSerializer>();

        public static T Of<T>(T value) where T : class
        {
            if (value == null)
                return null;

            // Keyed by the runtime type rather than T, so a subclass keeps its own properties.
            // XmlIgnore members such as plain passwords are not copied directly.
            var serializer = Serializers.GetOrAdd(value.GetType(), t => new XmlSerializer(t));
            using var writer = new StringWriter(CultureInfo.InvariantCulture);
            serializer.Serialize(writer, value);
            using var reader = new StringReader(writer.ToString());
            return (T)serializer.Deserialize(reader);
        }
    }
}
