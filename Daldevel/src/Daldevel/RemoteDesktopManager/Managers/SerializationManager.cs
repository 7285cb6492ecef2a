using System.Collections.Concurrent;
using System.ComponentModel;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// XML serialization of settings, entries and exports with XmlSerializer.
    /// </summary>
    public static class SerializationManager
    {
        private static readonly object SerializationLock = new object();

        private static readonly ConcurrentDictionary<string, XmlSerializer> Serializers = new ConcurrentDictionary<string, XmlSerializer>();

        /// <summary>
        /// The user's choice of the fast entry loader, kept from the options. Entries are read by
        /// XmlSerializer either way, which gives the same objects.
        /// </summary>
        public static bool UseConnectionLoaderManager { get; set; } = true;

        #region Load

        /// <summary>
        /// Reads an object of the type from its XML text; null for empty text. With lockObject,
        /// loads run one at a time. extraTypes names derived types the text may hold.
        /// </summary>
        public static object LoadObjectFromString(string xml, Type type, bool lockObject = true, Type[] extraTypes = null)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return null;
            }

            using (var reader = new StringReader(xml.Trim()))
            {
                return Deserialize(reader, type, lockObject, extraTypes);
            }
        }

        public static T LoadObjectFromString<T>(string xml, bool lockObject = true)
        {
            return (T)(LoadObjectFromString(xml, typeof(T), lockObject) ?? default(T));
        }

        public static object LoadObjectFromFile(string fileName, Type type)
        {
            using (var reader = new StreamReader(fileName, true))
            {
                return Deserialize(reader, type, true, null);
            }
        }

        public static T LoadObjectFromFile<T>(string fileName)
        {
            return (T)LoadObjectFromFile(fileName, typeof(T));
        }

        /// <summary>
        /// Reads an object from XML bytes (encoding detected from the byte order mark, else UTF-8);
        /// null for no bytes.
        /// </summary>
        public static object LoadObjectFromBytes(byte[] data, Type type)
        {
            if (data == null || data.Length == 0)
            {
                return null;
            }

            using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
            {
                return Deserialize(reader, type, true, null);
            }
        }

        #endregion

        #region Save

        public static string SaveObjectToString(object value)
        {
            using (var writer = new StringWriter())
            {
                Serialize(writer, value);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Writes the object as UTF-8 XML, replacing the file and creating its folder.
        /// </summary>
        public static void SaveObjectToFile(string fileName, object value)
        {
            DirectoryUtils.EnsureDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            File.WriteAllBytes(fileName, SaveObjectToBytes(value));
        }

        public static byte[] SaveObjectToBytes(object value)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new StreamWriter(stream, new UTF8Encoding(false)))
                {
                    Serialize(writer, value);
                }

                return stream.ToArray();
            }
        }

        #endregion

        #region Tests

        /// <summary>
        /// Whether the text is a well-formed XML document.
        /// </summary>
        public static bool IsXml(string content)
        {
            if (string.IsNullOrWhiteSpace(content) || !content.TrimStart().StartsWith("<", StringComparison.Ordinal))
            {
                return false;
            }

            try
            {
                XDocument.Parse(content);
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the file is missing, empty, not XML, or its root element holds nothing.
        /// </summary>
        public static bool IsEmptyXmlFile(string fileName)
        {
            if (!File.Exists(fileName) || new FileInfo(fileName).Length == 0)
            {
                return true;
            }

            try
            {
                var root = XDocument.Load(fileName).Root;
                return root == null || (!root.HasElements && string.IsNullOrWhiteSpace(root.Value));
            }
            catch (XmlException)
            {
                return true;
            }
        }

        #endregion

        #region Private

        private static object Deserialize(TextReader reader, Type type, bool lockObject, Type[] extraTypes)
        {
            var serializer = GetSerializer(type, extraTypes);
            if (!lockObject)
            {
                return serializer.Deserialize(reader);
            }

            lock (SerializationLock)
            {
                return serializer.Deserialize(reader);
            }
        }

        private static void Serialize(TextWriter writer, object value)
        {
            var settings = new XmlWriterSettings { Indent = true };
            using (var xmlWriter = XmlWriter.Create(writer, settings))
            {
                GetSerializer(value.GetType(), null).Serialize(xmlWriter, value);
            }
        }

        /// <summary>
        /// One serializer per type. The attribute overrides make XmlSerializer build the serializer
        /// itself rather than load the pregenerated assembly that [XmlSerializerAssembly] names on
        /// the settings classes, which does not exist here. They also drop the [DefaultValue] of
        /// the type's own members, so every value is written: many constructors set a value other
        /// than the [DefaultValue], and a value left unwritten would come back as the constructor's.
        /// </summary>
        private static XmlSerializer GetSerializer(Type type, Type[] extraTypes)
        {
            var key = extraTypes == null ? type.AssemblyQualifiedName : type.AssemblyQualifiedName + "|" + string.Join("|", extraTypes.Select(t => t.AssemblyQualifiedName));
            return Serializers.GetOrAdd(key, _ =>
            {
                var overrides = new XmlAttributeOverrides();
                foreach (var member in type.GetMembers(BindingFlags.Public | BindingFlags.Instance).Where(m => m.IsDefined(typeof(DefaultValueAttribute), true)))
                {
                    overrides.Add(member.DeclaringType, member.Name, new XmlAttributes(member) { XmlDefaultValue = null });
                }

                return new XmlSerializer(type, overrides, extraTypes ?? Type.EmptyTypes, null, null);
            });
        }

        #endregion
    }
}
