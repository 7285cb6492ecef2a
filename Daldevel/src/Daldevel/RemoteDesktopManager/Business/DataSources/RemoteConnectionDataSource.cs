using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A data source on another machine or a cloud service. Unless the kind brings its own client
    /// (the server, RDMSConnectionDataSource; a file of entries, RemoteFileConnectionDataSource),
    /// this program holds its settings only: it never becomes ready and its entries cannot be read.
    /// </summary>
    [Serializable]
    public abstract class RemoteConnectionDataSource : BaseConnectionDataSource
    {
        public string Host { get; set; } = string.Empty;

        public int Port { get; set; }

        public string UserName { get; set; } = string.Empty;

        /// <summary>The port used when none is set.</summary>
        [XmlIgnore]
        protected virtual int DefaultPort => 0;

        [XmlIgnore]
        public override bool IsReady => false;

        public override void SetDefaultSettings()
        {
            Port = DefaultPort;
        }
    }

    /// <summary>
    /// A file of entries kept on a remote file service (folder and file name): the file of an
    /// XmlConnectionDataSource, downloaded to read the entries and uploaded whole on each save, or
    /// once at the end of a batch. What the store answers (a refused account, a missing folder, a
    /// server that does not answer) is thrown to the caller.
    /// </summary>
    [Serializable]
    public abstract class RemoteFileConnectionDataSource : RemoteConnectionDataSource
    {
        private XmlConnectionDataSourceFile content;

        public string Directory { get; set; } = string.Empty;

        public string FileName { get; set; } = string.Empty;

        /// <summary>The path of the file on the store: the folder and the file name joined with '/'.</summary>
        [XmlIgnore]
        public string FilePath => Utils.Android.FileUtils.CombineSpecial(Directory, FileName, "/");

        /// <summary>Ready once the file is named; kinds add the settings their store needs.</summary>
        [XmlIgnore]
        public override bool IsReady => !string.IsNullOrWhiteSpace(FileName);

        protected internal override Connection[] ReadAll(string collection)
        {
            if (content == null || NeedsRefresh())
            {
                content = ReadFile();
            }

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
                Upload(ToBytes(content));
            }
        }

        /// <summary>The file's content, null or empty while the store has no such file.</summary>
        protected abstract byte[] Download();

        /// <summary>Replaces the file on the store with <paramref name="data"/>.</summary>
        protected abstract void Upload(byte[] data);

        /// <summary>Whether the file read last may have changed on the store; kinds that cannot tell download it again.</summary>
        protected virtual bool NeedsRefresh()
        {
            return true;
        }

        private XmlConnectionDataSourceFile Content => content ??= ReadFile();

        private void SaveUnlessInBatch()
        {
            if (!IsInBatch)
            {
                Upload(ToBytes(content));
            }
        }

        private XmlConnectionDataSourceFile ReadFile()
        {
            if (!IsReady)
            {
                throw NotConnected();
            }

            byte[] data = Download();
            if (data == null || data.Length == 0)
            {
                return new XmlConnectionDataSourceFile();
            }

            using var stream = new MemoryStream(data);
            return XmlConnectionDataSourceFile.Read(stream);
        }

        private static byte[] ToBytes(XmlConnectionDataSourceFile file)
        {
            using var stream = new MemoryStream();
            file.Write(stream);
            return stream.ToArray();
        }
    }
}
