using System.Xml.Serialization;

using Daldevel.RemoteDesktopManager.Managers;
using Microsoft.Data.Sqlite;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Keeps the entries in a SQLite database on the device: one table per collection, one row
    /// per entry (its ID and its XML), and the entries' attachments and handbook pages in tables
    /// keyed by the entry's ID. A batch runs in one transaction.
    /// </summary>
    [Serializable]
    public class SQLiteConnectionDataSource : BaseConnectionDataSource
    {
        private static readonly XmlSerializer connectionSerializer = new XmlSerializer(typeof(Connection));

        private SqliteConnection batchConnection;
        private SqliteTransaction batchTransaction;
        private DataSourceUpgrader upgrader;
        private DataSourceAttachment attachment;
        private DataSourceHandbook handbook;

        /// <summary>
        /// The path of the file, created when first written; a name without a folder is a file in
        /// the app's data sources folder (the default: the source's ID).
        /// </summary>
        public string FileName { get; set; } = string.Empty;

        [XmlIgnore]
        public string FilePath => Path.IsPathRooted(FileName) ? FileName : Path.Combine(FileManager.GetDataSourcesDirectory(), FileName);

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.SQLITE;

        [XmlIgnore]
        public override bool IsReady => !string.IsNullOrWhiteSpace(FileName);

        [XmlIgnore]
        public override bool IsAutomaticDatabaseUpgradeSupported => true;

        [XmlIgnore]
        public override DataSourceUpgrader Upgrader => upgrader ??= new DataSourceUpgrader(ReadSchemaVersion, CreateTables, CreateTables);

        [XmlIgnore]
        public override DataSourceAttachment Attachment => attachment ??= new SQLiteAttachment(this);

        [XmlIgnore]
        public override DataSourceHandbook Handbook => handbook ??= new SQLiteHandbook(this);

        public override void SetDefaultSettings()
        {
            FileName = ID + ".db";
        }

        protected internal override Connection[] ReadAll(string collection)
        {
            return Run(command =>
            {
                command.CommandText = "SELECT Data FROM " + Table(collection);
                var result = new List<Connection>();
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    using var text = new StringReader(reader.GetString(0));
                    result.Add((Connection)connectionSerializer.Deserialize(text));
                }

                return result.ToArray();
            });
        }

        protected internal override void Write(string collection, Connection connection)
        {
            using var writer = new StringWriter();
            connectionSerializer.Serialize(writer, connection);

            Run(command =>
            {
                command.CommandText = "INSERT OR REPLACE INTO " + Table(collection) + " (ID, Data) VALUES ($id, $data)";
                command.Parameters.AddWithValue("$id", connection.ID.ToString());
                command.Parameters.AddWithValue("$data", writer.ToString());
                return command.ExecuteNonQuery();
            });
        }

        protected internal override void Remove(string collection, Guid id)
        {
            Run(command =>
            {
                command.CommandText = "DELETE FROM " + Table(collection) + " WHERE ID = $id";
                if (Table(collection) == DataSourceCollections.Connections)
                {
                    // The entry's attachments and handbook pages go with it.
                    command.CommandText += "; DELETE FROM Attachments WHERE ConnectionID = $id; DELETE FROM HandbookPages WHERE ConnectionID = $id";
                }

                command.Parameters.AddWithValue("$id", id.ToString());
                return command.ExecuteNonQuery();
            });
        }

        protected override void OnBatchBegun()
        {
            EnsureSchema();
            batchConnection = Open();
            batchTransaction = batchConnection.BeginTransaction();
        }

        protected override void OnBatchEnded()
        {
            try
            {
                batchTransaction?.Commit();
            }
            finally
            {
                batchTransaction?.Dispose();
                batchConnection?.Dispose();
                batchTransaction = null;
                batchConnection = null;
            }
        }

        /// <summary>Only the two fixed collection names reach SQL text; values always go as parameters.</summary>
        private static string Table(string collection)
        {
            return collection == DataSourceCollections.Images ? DataSourceCollections.Images : DataSourceCollections.Connections;
        }

        private SqliteConnection Open()
        {
            if (!IsReady)
            {
                throw NotConnected();
            }

            string directory = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = FilePath, Pooling = false }.ToString());
            connection.Open();
            return connection;
        }

        /// <summary>Brings the schema up to date; done before a batch opens its transaction.</summary>
        private void EnsureSchema()
        {
            if (Upgrader.IsUpgradeRequired && !Upgrader.Upgrade())
            {
                throw new InvalidOperationException(string.Format("The database of the data source {0} could not be upgraded.", Name));
            }
        }

        /// <summary>Runs one command, inside the batch's transaction when one is open.</summary>
        private T Run<T>(Func<SqliteCommand, T> action)
        {
            if (batchConnection != null)
            {
                using var command = batchConnection.CreateCommand();
                command.Transaction = batchTransaction;
                return action(command);
            }

            EnsureSchema();
            using var connection = Open();
            using var ownCommand = connection.CreateCommand();
            return action(ownCommand);
        }

        private int ReadSchemaVersion()
        {
            using var connection = Open();
            using var command = connection.CreateCommand();
            command.CommandText = "PRAGMA user_version";
            return Convert.ToInt32(command.ExecuteScalar());
        }

        /// <summary>
        /// One upgrade step: creates the missing tables (version 1 the entries and images, 2 the
        /// attachments and handbook pages) and stores the version.
        /// </summary>
        private void CreateTables(int version)
        {
            using var connection = Open();
            using var command = connection.CreateCommand();
            command.CommandText =
                "CREATE TABLE IF NOT EXISTS Connections (ID TEXT PRIMARY KEY NOT NULL, Data TEXT NOT NULL);" +
                "CREATE TABLE IF NOT EXISTS Images (ID TEXT PRIMARY KEY NOT NULL, Data TEXT NOT NULL);" +
                "CREATE TABLE IF NOT EXISTS Attachments (ID TEXT PRIMARY KEY NOT NULL, ConnectionID TEXT NOT NULL, PrivateType INTEGER, Item TEXT NOT NULL, Data BLOB);" +
                "CREATE TABLE IF NOT EXISTS HandbookPages (ID TEXT PRIMARY KEY NOT NULL, ConnectionID TEXT NOT NULL, Data TEXT NOT NULL);" +
                "PRAGMA user_version = " + version + ";";
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The attachments: one row each, with the item's XML (without its data) and its data. A
        /// private attachment is stored with its type (handbook pictures by their "handbook" sub
        /// type), a public one with none.
        /// </summary>
        private sealed class SQLiteAttachment : DataSourceAttachment
        {
            private static readonly XmlSerializer itemSerializer = CreateItemSerializer();

            private readonly SQLiteConnectionDataSource owner;

            public SQLiteAttachment(SQLiteConnectionDataSource owner)
            {
                this.owner = owner;
            }

            public override bool IsSupported => true;

            public override byte[] GetDocument(AttachmentItem attachment, bool throwOnError)
            {
                try
                {
                    var data = owner.Run(command =>
                    {
                        command.CommandText = "SELECT Data FROM Attachments WHERE ID = $id";
                        command.Parameters.AddWithValue("$id", attachment.ID.ToString());
                        return command.ExecuteScalar();
                    });

                    return data as byte[] ?? throw new KeyNotFoundException(string.Format("The attachment {0} is not in the data source {1}.", attachment.Title, owner.Name));
                }
                catch (Exception ex) when (!throwOnError)
                {
                    LogManager.LogSilentError(ex);
                    return null;
                }
            }

            public override SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
            {
                return Read(connection, null);
            }

            public override SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType type)
            {
                return Read(connection, type);
            }

            public override void SaveAttachment(AttachmentItem attachment, byte[] data)
            {
                using var writer = new StringWriter();
                itemSerializer.Serialize(writer, attachment);
                owner.Run(command =>
                {
                    command.CommandText = "INSERT OR REPLACE INTO Attachments (ID, ConnectionID, PrivateType, Item, Data) VALUES ($id, $connection, $type, $item, $data)";
                    command.Parameters.AddWithValue("$id", attachment.ID.ToString());
                    command.Parameters.AddWithValue("$connection", attachment.ConnectionID.ToString());
                    command.Parameters.AddWithValue("$type", attachment.IsPrivate ? (int)TypeOf(attachment) : DBNull.Value);
                    command.Parameters.AddWithValue("$item", writer.ToString());
                    command.Parameters.AddWithValue("$data", data ?? Array.Empty<byte>());
                    return command.ExecuteNonQuery();
                });
            }

            /// <summary>The items of the entry, without their data; the public ones for a null type.</summary>
            private SortableBindingList<AttachmentItem> Read(Connection connection, PrivateAttachmentType? type)
            {
                return owner.Run(command =>
                {
                    command.CommandText = "SELECT Item FROM Attachments WHERE ConnectionID = $connection AND PrivateType IS $type";
                    command.Parameters.AddWithValue("$connection", connection.ID.ToString());
                    command.Parameters.AddWithValue("$type", type.HasValue ? (int)type.Value : DBNull.Value);
                    var result = new SortableBindingList<AttachmentItem>();
                    using var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        using var text = new StringReader(reader.GetString(0));
                        result.Add((AttachmentItem)itemSerializer.Deserialize(text));
                    }

                    return result;
                });
            }

            private static XmlSerializer CreateItemSerializer()
            {
                var overrides = new XmlAttributeOverrides();
                overrides.Add(typeof(AttachmentItem), nameof(AttachmentItem.AttachmentData), new XmlAttributes { XmlIgnore = true });
                return new XmlSerializer(typeof(AttachmentItem), overrides);
            }
        }

        /// <summary>The handbook pages: one row each, with the page's XML.</summary>
        private sealed class SQLiteHandbook : DataSourceHandbook
        {
            private static readonly XmlSerializer pageSerializer = new XmlSerializer(typeof(ConnectionHandbookPage));

            private readonly SQLiteConnectionDataSource owner;

            public SQLiteHandbook(SQLiteConnectionDataSource owner)
            {
                this.owner = owner;
            }

            public override bool IsSupported => true;

            public override void SaveHandbookPages(Connection connection, ConnectionHandbookPage[] pages)
            {
                foreach (var page in pages)
                {
                    using var writer = new StringWriter();
                    pageSerializer.Serialize(writer, page);
                    owner.Run(command =>
                    {
                        command.CommandText = "INSERT OR REPLACE INTO HandbookPages (ID, ConnectionID, Data) VALUES ($id, $connection, $data)";
                        command.Parameters.AddWithValue("$id", page.ID.ToString());
                        command.Parameters.AddWithValue("$connection", connection.ID.ToString());
                        command.Parameters.AddWithValue("$data", writer.ToString());
                        return command.ExecuteNonQuery();
                    });
                }
            }

            protected override ConnectionHandbookPage[] Read(Guid connectionId)
            {
                return owner.Run(command =>
                {
                    command.CommandText = "SELECT Data FROM HandbookPages WHERE ConnectionID = $connection";
                    command.Parameters.AddWithValue("$connection", connectionId.ToString());
                    var result = new List<ConnectionHandbookPage>();
                    using var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        using var text = new StringReader(reader.GetString(0));
                        result.Add((ConnectionHandbookPage)pageSerializer.Deserialize(text));
                    }

                    return result.ToArray();
                });
            }
        }
    }
}
