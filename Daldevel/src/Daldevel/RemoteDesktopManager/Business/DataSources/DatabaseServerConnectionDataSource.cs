using System.Data.Common;
using System.Xml.Serialization;

using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A database server holding the entries, reached at <see cref="Host"/> and <see cref="Port"/>
    /// with <see cref="Database"/>, <see cref="UserName"/> and the source's password. It signs in
    /// the first time it is needed; a failed sign-in is not tried again before
    /// <see cref="Logoff"/>. The version of its tables is kept in the table SchemaVersion.
    /// </summary>
    [Serializable]
    public abstract class DatabaseServerConnectionDataSource : DatabaseConnectionDataSource
    {
        private bool signedIn;
        private string signInError;

        public string Host { get; set; } = string.Empty;

        public int Port { get; set; }

        public string UserName { get; set; } = string.Empty;

        public string Database { get; set; } = string.Empty;

        /// <summary>The port used when none is set.</summary>
        [XmlIgnore]
        protected abstract int DefaultPort { get; }

        [XmlIgnore]
        public override bool IsReady => signedIn || (signInError == null && !string.IsNullOrWhiteSpace(Host) && SignIn());

        [XmlIgnore]
        public override bool IsAdvancedDataSource => true;

        [XmlIgnore]
        public override bool IsDataSourceSettingsSupported => true;

        [XmlIgnore]
        public override bool IsSharedTemplateSupported => true;

        public override void SetDefaultSettings()
        {
            Port = DefaultPort;
        }

        public override void Logoff(bool resetCredentials, bool applicationClosing)
        {
            signedIn = false;
            signInError = null;
            base.Logoff(resetCredentials, applicationClosing);
        }

        public override string GetErrorMessageInformation()
        {
            return string.IsNullOrEmpty(signInError) ? base.GetErrorMessageInformation() : signInError;
        }

        /// <summary>A connection with the source's settings, not yet open.</summary>
        protected abstract DbConnection CreateConnection();

        /// <summary>Whether the server refused the user name or the password.</summary>
        protected abstract bool IsSignInRefused(DbException exception);

        /// <summary>Whether the error names a table the database does not have.</summary>
        protected abstract bool IsMissingTable(DbException exception);

        /// <summary>Creates the missing tables (SchemaVersion too) and stores the version given as @version.</summary>
        protected abstract string CreateTablesSql { get; }

        protected override DbConnection Open()
        {
            if (!IsReady)
            {
                throw NotConnected();
            }

            DbConnection connection = CreateConnection();
            connection.Open();
            return connection;
        }

        /// <summary>The stored version; 0 for a new database, which has no SchemaVersion table.</summary>
        protected override int ReadSchemaVersion()
        {
            using var connection = Open();
            using var command = connection.CreateCommand();
            command.CommandText = "SELECT COALESCE(MAX(Version), 0) FROM SchemaVersion";
            try
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
            catch (DbException e) when (IsMissingTable(e))
            {
                return 0;
            }
        }

        protected override void CreateTables(int version)
        {
            using var connection = Open();
            using var command = connection.CreateCommand();
            command.CommandText = CreateTablesSql;
            AddParameter(command, "@version", version);
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// Opens a first connection. A refusal of the credentials answers false, any other
        /// failure is thrown for the connection logic; either way the reason is kept for
        /// <see cref="GetErrorMessageInformation"/>.
        /// </summary>
        private bool SignIn()
        {
            try
            {
                using DbConnection connection = CreateConnection();
                connection.Open();
                signedIn = true;
                return true;
            }
            catch (DbException e) when (IsSignInRefused(e))
            {
                signInError = MsgResources.InvalidUserNameOrPasswordPleaseVerifyYourCredentials;
                return false;
            }
            catch (Exception e)
            {
                signInError = e.Message;
                throw new TryGoOfflineException(e);
            }
        }
    }
}
