// Stand-in for the third-party PasswordManagerAccess library (not served): a Sticky Password vault, opened from the stand-in cloud's registered users and read back from the SQLite database the cloud sends.
using Microsoft.Data.Sqlite;
using PasswordManagerAccess.Common;
using PasswordManagerAccess.StickyPassword.Ui;

namespace PasswordManagerAccess.StickyPassword
{
    public class Vault
    {
        private static readonly AccountStore<Account> Cloud = new AccountStore<Account>();

        private Vault(Account[] accounts)
        {
            Accounts = accounts;
        }

        public Account[] Accounts { get; }

        /// <summary>
        /// Opens the user's vault: the cloud's database is handed to the SQLite provider and the
        /// accounts are read from it. An unknown user or a wrong password throws
        /// BadCredentialsException.
        /// </summary>
        public static Vault Open(string username, string password, string deviceId, string deviceName, IUi ui, ISqliteProvider sqliteProvider)
        {
            sqliteProvider.Open(ToDatabase(Cloud.Open(username, password)));
            try
            {
                return new Vault(sqliteProvider.Query("SELECT ENTRY_ID, ENTRY_NAME FROM ACCOUNT ORDER BY ENTRY_ID")
                    .Select(row => new Account { Id = (long)row[0], Name = (string)row[1] })
                    .ToArray());
            }
            finally
            {
                sqliteProvider.Close();
            }
        }

        /// <summary>
        /// Adds a user, with its accounts, to the stand-in cloud.
        /// </summary>
        public static void Register(string username, string password, params Account[] accounts)
        {
            Cloud.Register(username, new[] { password }, accounts);
        }

        /// <summary>
        /// The bytes of a SQLite database holding the accounts, as the cloud sends it.
        /// </summary>
        private static byte[] ToDatabase(Account[] accounts)
        {
            string file = Path.GetTempFileName();
            try
            {
                using (var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = file, Pooling = false }.ToString()))
                {
                    connection.Open();
                    using var command = connection.CreateCommand();
                    command.CommandText = "CREATE TABLE ACCOUNT (ENTRY_ID INTEGER PRIMARY KEY, ENTRY_NAME TEXT NOT NULL)";
                    command.ExecuteNonQuery();
                    command.CommandText = "INSERT INTO ACCOUNT (ENTRY_ID, ENTRY_NAME) VALUES ($id, $name)";
                    var id = command.Parameters.Add("$id", SqliteType.Integer);
                    var name = command.Parameters.Add("$name", SqliteType.Text);
                    foreach (var account in accounts)
                    {
                        id.Value = account.Id;
                        name.Value = account.Name ?? string.Empty;
                        command.ExecuteNonQuery();
                    }
                }

                return File.ReadAllBytes(file);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
