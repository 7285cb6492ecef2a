using System.Xml.Serialization;

using Microsoft.Data.Sqlite;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Keeps the entries in a SQLite database on the device: one table per collection, one row
    /// per entry (its ID and its XML). A batch runs in one transaction.
    /// </summary>
    [Serializable]
    public class SQLiteConnectionDataSource : BaseConnectionDataSource
    {
        /// <summary>The schema version this program writes (stored in PRAGMA user_version).</summary>
        private const int SchemaVersion = 1;

        private static readonly XmlSerializer connectionSerializer = new XmlSerializer(typeof(Connection));

        private SqliteConnection batchConnection;
        private SqliteTransaction batchTransaction;
        private DataSourceUpgrader upgrader;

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
        public override DataSourceUpgrader Upgrader => upgrader ??= new DataSourceUpgrader(ReadSchemaVersion, CreateTables);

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

        private void CreateTables(int version)
        {
            using var connection = Open();
            using var command = connection.CreateCommand();
            command.CommandText =
                "CREATE TABLE IF NOT EXISTS Connections (ID TEXT PRIMARY KEY NOT NULL, Data TEXT NOT NULL);" +
                "CREATE TABLE IF NOT EXISTS Images (ID TEXT PRIMARY KEY NOT NULL, Data TEXT NOT NULL);" +
                "PRAGMA user_version = " + SchemaVersion + ";";
            command.ExecuteNonQuery();
        }
    }
}
