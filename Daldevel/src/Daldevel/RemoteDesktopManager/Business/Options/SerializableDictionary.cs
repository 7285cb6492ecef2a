using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// A dictionary that XmlSerializer can write and read, for the settings files. Each pair is
    /// written as &lt;Item&gt;&lt;Key&gt;…&lt;/Key&gt;&lt;Value&gt;…&lt;/Value&gt;&lt;/Item&gt;, key and value in
    /// their own XmlSerializer form.
    /// </summary>
    [Serializable]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        private static readonly XmlSerializer KeySerializer = new XmlSerializer(typeof(TKey), new XmlRootAttribute("Key"));

        private static readonly XmlSerializer ValueSerializer = new XmlSerializer(typeof(TValue), new XmlRootAttribute("Value"));

        /// <summary>
        /// Sets the value of the key, whether or not the key is already there.
        /// </summary>
        public void AddOrUpdate(TKey key, TValue value)
        {
            this[key] = value;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Adds the pairs found under the current element; a later pair with the same key wins.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            var isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();

            if (isEmpty)
            {
                return;
            }

            reader.MoveToContent();

            while (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.LocalName != "Item" || reader.IsEmptyElement)
                {
                    reader.Skip();
                    reader.MoveToContent();
                    continue;
                }

                reader.ReadStartElement("Item");
                reader.MoveToContent();
                var key = (TKey)KeySerializer.Deserialize(reader);
                reader.MoveToContent();
                var value = (TValue)ValueSerializer.Deserialize(reader);
                reader.MoveToContent();
                reader.ReadEndElement();
                reader.MoveToContent();

                this[key] = value;
            }

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            var namespaces = new XmlSerializerNamespaces();
            namespaces.Add(string.Empty, string.Empty);

            foreach (var pair in this)
            {
                writer.WriteStartElement("Item");
                KeySerializer.Serialize(writer, pair.Key, namespaces);
                ValueSerializer.Serialize(writer, pair.Value, namespaces);
                writer.WriteEndElement();
            }
        }
    }
}
