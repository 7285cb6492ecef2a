using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// Settings of an add-on entry, kept as XML in the entry's add-on parameter string. Reading
    /// an empty or unreadable string gives the default settings, so an entry never loses its
    /// add-on because of a damaged parameter.
    /// </summary>
    public abstract class AddOnConfiguration<T> where T : AddOnConfiguration<T>, new()
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(T));

        public static T FromXml(string xml)
        {
            if (string.IsNullOrWhiteSpace(xml))
            {
                return new T();
            }

            try
            {
                using var reader = new StringReader(xml);
                return Serializer.Deserialize(reader) as T ?? new T();
            }
            catch (System.InvalidOperationException)
            {
                return new T();
            }
        }

        public string ToXml()
        {
            using var writer = new StringWriter();
            using (var xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                Serializer.Serialize(xmlWriter, this);
            }
            return writer.ToString();
        }
    }
}
