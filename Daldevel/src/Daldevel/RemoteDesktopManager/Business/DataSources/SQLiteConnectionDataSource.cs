using System.Data.Common;
using System.Xml.Serialization;

using Microsoft.Data.Sqlite;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Keeps the entries in a SQLite database on the device, in the tables of
    /// <see cref="DatabaseConnectionDataSource"/>.
    /// </summary>
    [Serializable]
    public class SQLiteConnectionDataSource : DatabaseConnectionDataSource
    {
        /// <summary>
        /// The path of the file, created when first written; a name without a folder is a file in
        /// the app's data sources folder (the default: the source's ID).
        /// </summary>
        public string FileName { get; set; } = string.Empty;

        /// <summary>
        /// A rooted FileName is used as it is, while a relative one such as "abc.db" resolves under
        /// the data sources directory.
        /// </summary>
        [XmlIgnore]
        public string FilePath => Path.IsPathRooted(FileName) ? FileName : Path.Combine(FileManager.GetDataSourcesDirectory(), FileName);

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.SQLITE;

        [XmlIgnore]
        public override bool IsReady => !string.IsNullOrWhiteSpace(FileName);

        public override void SetDefaultSettings()
        {
            FileName = ID + ".db";
        }

        protected override DbConnection Open()
        {
            // A blank FileName fails here, before any folder is created or any file is touched.
            if (!IsReady)
            {
                throw NotConnected();
            }

            // SQLite creates a missing database file on first open but not missing folders, so the
            // folder is made first.
            string directory = Path.GetDirectoryName(FilePath);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // With pooling off, disposing the connection closes the file instead of leaving it
            // held by a pool.
            var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = FilePath, Pooling = false }.ToString());
            connection.Open();
            return connection;
        }

        protected override int ReadSchemaVersion()
        {
            using var connection = Open();
            using var command = connection.CreateCommand();
            command.CommandText = "PRAGMA user_version";
            // A new, empty file reports user_version 0. ExecuteScalar returns a 64-bit integer,
            // which is narrowed here.
            return Convert.ToInt32(command.ExecuteScalar());
        }

        protected override void CreateTables(int version)
        {
            using var connection = Open();
            using var command = connection.CreateCommand();
            // IF NOT EXISTS leaves existing tables and their rows in place. The version is set by
            // the last statement, after the tables are created.
            command.CommandText =
                "CREATE TABLE IF NOT EXISTS Connections (ID TEXT PRIMARY KEY NOT NULL, Data TEXT NOT NULL);" +
                "CREATE TABLE IF NOT EXISTS Images (ID TEXT PRIMARY KEY NOT NULL, Data TEXT NOT NULL);" +
                "CREATE TABLE IF NOT EXISTS Attachments (ID TEXT PRIMARY KEY NOT NULL, ConnectionID TEXT NOT NULL, PrivateType INTEGER, Item TEXT NOT NULL, Data BLOB);" +
                "CREATE TABLE IF NOT EXISTS HandbookPages (ID TEXT PRIMARY KEY NOT NULL, ConnectionID TEXT NOT NULL, Data TEXT NOT NULL);" +
                "PRAGMA user_version = " + version + ";";
            command.ExecuteNonQuery();
        }
    }
}
