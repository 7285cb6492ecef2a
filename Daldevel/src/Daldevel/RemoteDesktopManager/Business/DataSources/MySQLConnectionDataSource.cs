/*
 * Describes a MySQL store for the shared database data source: the port it falls back to, the
 * script that lays out its tables, how a MySqlConnector connection is built from the source's
 * settings, and which server errors mean a refused sign-in or a missing table.
 */
using System.Data.Common;
using System.Xml.Serialization;

using MySqlConnector;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>Entries in a MySQL database, reached through MySqlConnector.</summary>
    [Serializable]
    public class MySQLConnectionDataSource : DatabaseServerConnectionDataSource
    {
        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.MySQL;

        [XmlIgnore]
        protected override int DefaultPort => 3306;

        protected override string CreateTablesSql =>
            "CREATE TABLE IF NOT EXISTS Connections (ID VARCHAR(36) PRIMARY KEY NOT NULL, Data LONGTEXT NOT NULL);" +
            "CREATE TABLE IF NOT EXISTS Images (ID VARCHAR(36) PRIMARY KEY NOT NULL, Data LONGTEXT NOT NULL);" +
            "CREATE TABLE IF NOT EXISTS Attachments (ID VARCHAR(36) PRIMARY KEY NOT NULL, ConnectionID VARCHAR(36) NOT NULL, PrivateType INTEGER, Item LONGTEXT NOT NULL, Data LONGBLOB);" +
            "CREATE TABLE IF NOT EXISTS HandbookPages (ID VARCHAR(36) PRIMARY KEY NOT NULL, ConnectionID VARCHAR(36) NOT NULL, Data LONGTEXT NOT NULL);" +
            "CREATE TABLE IF NOT EXISTS SchemaVersion (Version INTEGER NOT NULL);" +
            "DELETE FROM SchemaVersion; INSERT INTO SchemaVersion (Version) VALUES (@version);";

        protected override DbConnection CreateConnection()
        {
            var settings = new MySqlConnectionStringBuilder
            {
                Server = Host,
                Port = (uint)(Port > 0 ? Port : DefaultPort),
                Database = Database,
                UserID = UserName,
                Password = Password,
            };
            return new MySqlConnection(settings.ConnectionString);
        }

        protected override bool IsSignInRefused(DbException exception)
        {
            return exception is MySqlException { ErrorCode: MySqlErrorCode.AccessDenied };
        }

        protected override bool IsMissingTable(DbException exception)
        {
            return exception is MySqlException { ErrorCode: MySqlErrorCode.NoSuchTable };
        }
    }
}
