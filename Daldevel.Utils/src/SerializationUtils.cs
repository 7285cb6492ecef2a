using System.Collections.Concurrent;
using System.Xml;
using System.Xml.Serialization;

namespace Daldevel.Utils
{
    /// <summary>
    /// XML serialization of objects to and from text with XmlSerializer.
    /// </summary>
    public static class SerializationUtils
    {
        private static readonly object SerializationLock = new object();

        private static readonly ConcurrentDictionary<Type, XmlSerializer> Serializers = new ConcurrentDictionary<Type, XmlSerializer>();

        /// <summary>
        /// Reads an object from its XML text. With lockObject, loads run one at a time. Text that
        /// is not a valid document for the type throws an XmlDeserializationException.
        /// </summary>
        public static T LoadObjectFromString<T>(this string value, bool lockObject = true)
        {
            if (!lockObject)
            {
                return Deserialize<T>(value);
            }

            lock (SerializationLock)
            {
                return Deserialize<T>(value);
            }
        }

        /// <summary>
        /// Writes the object as one line of XML, without the XML declaration.
        /// </summary>
        public static string SaveObjectToString<T>(this T value)
        {
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = false };

            using (var writer = new StringWriter())
            {
                using (var xmlWriter = XmlWriter.Create(writer, settings))
                {
                    GetSerializer(typeof(T)).Serialize(xmlWriter, value);
                }

                return writer.ToString();
            }
        }

        private static T Deserialize<T>(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                throw new XmlDeserializationException($"No XML text to read a {typeof(T).Name} from.");
            }

            try
            {
                using (var reader = new StringReader(value))
                {
                    return (T)GetSerializer(typeof(T)).Deserialize(reader);
                }
            }
            catch (InvalidOperationException exception)
            {
                throw new XmlDeserializationException($"The XML text is not a valid {typeof(T).Name}.", exception);
            }
        }

        /// <summary>
        /// One serializer per type. Passing (empty) attribute overrides makes XmlSerializer build
        /// the serializer itself instead of loading a pregenerated "*.XmlSerializers" assembly
        /// named by [XmlSerializerAssembly], which does not exist here.
        /// </summary>
        private static XmlSerializer GetSerializer(Type type)
        {
            return Serializers.GetOrAdd(type, t => new XmlSerializer(t, new XmlAttributeOverrides()));
        }
    }
}
