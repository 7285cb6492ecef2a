/*
 * Describes a Microsoft SQL Server store for the shared database data source: the tables it needs,
 * a SqlClient connection built from the source's settings with either Windows sign-in or a user
 * name and password, and which error numbers mean a refused sign-in or a missing table.
 */
using System.Data.Common;
using System.Xml.Serialization;

using Microsoft.Data.SqlClient;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>Entries in a Microsoft SQL Server database, reached through Microsoft.Data.SqlClient.</summary>
    [Serializable]
    public class SQLServerConnectionDataSource : DatabaseServerConnectionDataSource
    {
        /// <summary>Sign in with the device user's Windows account instead of UserName/Password.</summary>
        public bool IntegratedSecurity { get; set; }

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.SQLServer;

        [XmlIgnore]
        protected override int DefaultPort => 1433;

        protected override string CreateTablesSql =>
            "IF OBJECT_ID(N'Connections') IS NULL CREATE TABLE Connections (ID NVARCHAR(36) PRIMARY KEY NOT NULL, Data NVARCHAR(MAX) NOT NULL);" +
            "IF OBJECT_ID(N'Images') IS NULL CREATE TABLE Images (ID NVARCHAR(36) PRIMARY KEY NOT NULL, Data NVARCHAR(MAX) NOT NULL);" +
            "IF OBJECT_ID(N'Attachments') IS NULL CREATE TABLE Attachments (ID NVARCHAR(36) PRIMARY KEY NOT NULL, ConnectionID NVARCHAR(36) NOT NULL, PrivateType INT, Item NVARCHAR(MAX) NOT NULL, Data VARBINARY(MAX));" +
            "IF OBJECT_ID(N'HandbookPages') IS NULL CREATE TABLE HandbookPages (ID NVARCHAR(36) PRIMARY KEY NOT NULL, ConnectionID NVARCHAR(36) NOT NULL, Data NVARCHAR(MAX) NOT NULL);" +
            "IF OBJECT_ID(N'SchemaVersion') IS NULL CREATE TABLE SchemaVersion (Version INT NOT NULL);" +
            "DELETE FROM SchemaVersion; INSERT INTO SchemaVersion (Version) VALUES (@version);";

        protected override DbConnection CreateConnection()
        {
            var settings = new SqlConnectionStringBuilder
            {
                DataSource = Port > 0 ? Host + "," + Port : Host,
                InitialCatalog = Database,
                IntegratedSecurity = IntegratedSecurity,
            };
            // With integrated security, no user name or password goes into the connection string.
            if (!IntegratedSecurity)
            {
                settings.UserID = UserName;
                settings.Password = Password;
            }

            return new SqlConnection(settings.ConnectionString);
        }

        /// <summary>Error 18456: login failed.</summary>
        protected override bool IsSignInRefused(DbException exception)
        {
            return exception is SqlException { Number: 18456 };
        }

        /// <summary>Error 208: invalid object name.</summary>
        protected override bool IsMissingTable(DbException exception)
        {
            return exception is SqlException { Number: 208 };
        }
    }
}
