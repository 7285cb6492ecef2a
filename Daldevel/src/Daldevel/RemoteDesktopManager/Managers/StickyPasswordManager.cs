/*
 * Opens a Sticky Password vault through the PasswordManagerAccess library and keeps it in a static
 * property that the account lookups read. Initialize supplies the credentials and a device ID that
 * is generated once and kept in the options. It also passes an IUi that prompts the user for an
 * emailed passcode, and a SQLite provider through which the library reads the database bytes it
 * receives. The provider writes those bytes to a temporary file, runs queries against it, and
 * deletes the file on Close. Until Initialize succeeds, the lookups return null.
 */
using PasswordManagerAccess.Common;
using PasswordManagerAccess.StickyPassword;
using PasswordManagerAccess.StickyPassword.Ui;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Core;
using Core.Managers;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class StickyPasswordManager
    {
        #region Inner classes

        public class StickyPasswordSQLiteProvider : ISqliteProvider
        {
            /// <summary>
            /// Both fields are set by Open, and Close treats an empty path or a null connection as
            /// nothing to clean up.
            /// </summary>
            SqliteConnection sqliteConnection;
            string sqliteFilePath = String.Empty;

            public void Close()
            {
                // A second Close after a successful one does nothing, because the finally block
                // below clears the path.
                if (String.IsNullOrEmpty(this.sqliteFilePath) || this.sqliteConnection == null)
                {
                    return;
                }

                this.sqliteConnection.Close();
                // A failed delete is logged at debug level only and does not stop Close; the path
                // is still cleared.
                try
                {
                    File.Delete(this.sqliteFilePath);
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                }
                finally
                {
                    this.sqliteFilePath = String.Empty;
                }
            }

            public void Open(byte[] db)
            {
                // A fresh GUID name for each Open gives every database its own temp file.
                this.sqliteFilePath = FileUtils.Combine(FileManager.TempDirectory, Guid.NewGuid().ToString() + ".db");
                try
                {
                    File.WriteAllBytes(this.sqliteFilePath, db);
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                    this.sqliteFilePath = String.Empty;
                }

                SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder
                {
                    DataSource = this.sqliteFilePath
                };

                this.sqliteConnection = new SqliteConnection(builder.ConnectionString);
                this.sqliteConnection.Open();
            }

            public IEnumerable<object[]> Query(string sql)
            {
                // The method is an iterator, so the command and reader stay open until the caller
                // finishes or disposes the enumeration, and the connection must stay open until
                // then.
                using (SqliteCommand command = this.sqliteConnection.CreateCommand())
                {
                    command.CommandText = sql;

                    var mapValues = new List<object>();
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // One list is reused for every row, but ToArray below hands out a new
                            // array each time, so earlier rows are not overwritten.
                            mapValues.Clear();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                // A column whose type name is not listed adds its raw value, so
                                // later columns keep their positions in the row.
                                switch (reader.GetDataTypeName(i).ToLower())
                                {
                                    case "null":
                                        mapValues.Add(null);
                                        break;
                                    case "integer":
                                        // SQLite integers are read as 64-bit longs, and reals are
                                        // read through GetFloat as single-precision floats.
                                        mapValues.Add(reader.GetInt64(i));
                                        break;
                                    case "real":
                                        mapValues.Add(reader.GetFloat(i));
                                        break;
                                    case "text":
                                        mapValues.Add(reader.GetString(i));
                                        break;
                                    case "blob":
                                        mapValues.Add(reader.GetValue(i));
                                        break;
                                    default:
                                        mapValues.Add(reader.GetValue(i));
                                        break;
                                }
                            }
                            yield return mapValues.ToArray();
                        }
                    }
                }
            }

        }

        private class StickyPasswordUI : IUi
        {
            public Passcode ProvideEmailPasscode()
            {
                // The library calls this when it needs an emailed code; if the user cancels, null
                // is returned instead of a passcode.
                IPasscodeResult result = UIService.ShowPasswordManagerAccessOOB2FA(Properties.UIResources.lblEmail);
                if (result.Canceled)
                {
                    return null;
                }
                else
                {
                    return new Passcode(result.Result);
                }
            }
        }

        #endregion

        public static bool IsInitialized
        {
            // Vault has a public setter, so setting it to null puts the manager back in the
            // uninitialized state.
            get { return Vault != null; }
        }
        public static Vault Vault { get; set; }


        /// <summary>
        /// Finds user account based on ID.
        /// </summary>
        /// <param name="id">ID of the account to find.</param>
        /// <returns>Account object with a given account ID.</returns>
        public static Account GetAccount(long id)
        {
            // Returns null both before initialization and when no account has that ID; the search
            // is a linear scan.
            if (!IsInitialized)
            {
                return null;
            }

            foreach (Account account in Vault.Accounts)
            {
                if (account.Id == id)
                {
                    return account;
                }
            }

            return null;
        }


        public static Account[] GetAccounts()
        {
            if (!IsInitialized)
            {
                return null;
            }

            // Returns null, not an empty array, when no vault is open.
            return Vault.Accounts;
        }


        /// <summary>
        /// Gets a unique Sticky Password Device ID.
        /// </summary>
        /// <returns>A Sticky Password Device ID.</returns>
        public static string GetStickyPasswordDeviceID()
        {
            // The ID is created on first use and stored on the option extension, so later calls
            // return the same value.
            string deviceID = OptionManager.OptionExtension.StickyPasswordDeviceID;
            if (string.IsNullOrEmpty(deviceID))
            {
                deviceID = Guid.NewGuid().ToString();
                OptionManager.OptionExtension.StickyPasswordDeviceID = deviceID;
            }
            return deviceID;
        }

        public static bool Initialize(string username, string password)
        {
            try
            {
                // If Vault.Open throws, the assignment never happens and any earlier Vault stays
                // in place; the error is logged and false is returned.
                StickyPasswordManager.Vault = Vault.Open(username, password, StickyPasswordManager.GetStickyPasswordDeviceID(), "RemoteDesktopManager", new StickyPasswordUI(), new StickyPasswordSQLiteProvider());
                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogError(ex);
                return false;
            }

        }
    }
}
