using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Keeps the entries in one XML file on the device. The whole file is rewritten on each save,
    /// or once at the end of a batch.
    /// </summary>
    [Serializable]
    public class XmlConnectionDataSource : BaseConnectionDataSource
    {
        private XmlConnectionDataSourceFile content;

        /// <summary>
        /// The path of the file, created when first written; a name without a folder is a file in
        /// the app's data sources folder (the default: the source's ID).
        /// </summary>
        public string FileName { get; set; } = string.Empty;

        [XmlIgnore]
        public string FilePath => Path.IsPathRooted(FileName) ? FileName : Path.Combine(FileManager.GetDataSourcesDirectory(), FileName);

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.XML;

        [XmlIgnore]
        public override bool IsReady => !string.IsNullOrWhiteSpace(FileName);

        [XmlIgnore]
        public override bool IsReadOnly => File.Exists(FilePath) && new FileInfo(FilePath).IsReadOnly;

        public override void SetDefaultSettings()
        {
            FileName = ID + ".xml";
        }

        protected internal override Connection[] ReadAll(string collection)
        {
            content = ReadFile();
            return content.List(collection).ToArray();
        }

        protected internal override void Write(string collection, Connection connection)
        {
            Content.Put(collection, connection);
            SaveUnlessInBatch();
        }

        protected internal override void Remove(string collection, Guid id)
        {
            if (Content.Delete(collection, id))
            {
                SaveUnlessInBatch();
            }
        }

        protected override void OnBatchEnded()
        {
            if (content != null)
            {
                WriteFile(content);
            }
        }

        private XmlConnectionDataSourceFile Content => content ??= ReadFile();

        private void SaveUnlessInBatch()
        {
            if (!IsInBatch)
            {
                WriteFile(content);
            }
        }

        private XmlConnectionDataSourceFile ReadFile()
        {
            if (!IsReady)
            {
                throw NotConnected();
            }

            if (!File.Exists(FilePath) || new FileInfo(FilePath).Length == 0)
            {
                return new XmlConnectionDataSourceFile();
            }

            using var stream = File.OpenRead(FilePath);
            return XmlConnectionDataSourceFile.Read(stream);
        }

        /// <summary>Writes to a temporary file first, so a failed write leaves the old file whole.</summary>
        private void WriteFile(XmlConnectionDataSourceFile file)
        {
            string directory = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            string temporary = FilePath + ".tmp";
            using (var stream = File.Create(temporary))
            {
                file.Write(stream);
            }

            File.Move(temporary, FilePath, true);
        }
    }

    /// <summary>
    /// The root element of the file of an <see cref="XmlConnectionDataSource"/>, also the file a
    /// <see cref="RemoteFileConnectionDataSource"/> keeps on its remote store.
    /// </summary>
    [Serializable]
    [XmlRoot("Connections")]
    public class XmlConnectionDataSourceFile
    {
        private static readonly XmlSerializer fileSerializer = new XmlSerializer(typeof(XmlConnectionDataSourceFile));

        [XmlElement("Connection")]
        public List<Connection> Connections { get; set; } = new List<Connection>();

        [XmlArray("Images")]
        [XmlArrayItem("Image")]
        public List<Connection> Images { get; set; } = new List<Connection>();

        public static XmlConnectionDataSourceFile Read(Stream stream)
        {
            return (XmlConnectionDataSourceFile)fileSerializer.Deserialize(stream) ?? new XmlConnectionDataSourceFile();
        }

        public void Write(Stream stream)
        {
            fileSerializer.Serialize(stream, this);
        }

        /// <summary>The items of a collection (see <see cref="DataSourceCollections"/>).</summary>
        public List<Connection> List(string collection)
        {
            return collection == DataSourceCollections.Images ? Images : Connections;
        }

        /// <summary>Adds or replaces an item (matched on its ID).</summary>
        public void Put(string collection, Connection connection)
        {
            var list = List(collection);
            int index = list.FindIndex(c => c.ID == connection.ID);
            if (index >= 0)
            {
                list[index] = connection;
            }
            else
            {
                list.Add(connection);
            }
        }

        /// <summary>Removes an item; false when the collection has none of that ID.</summary>
        public bool Delete(string collection, Guid id)
        {
            return List(collection).RemoveAll(c => c.ID == id) > 0;
        }
    }
}
