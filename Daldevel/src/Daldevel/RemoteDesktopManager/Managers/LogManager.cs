using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using AndroidLog = Android.Util.Log;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The application's logging. Debug, information and error records go to the Android log and
    /// to the local log files; debug records only when the options turn debugging on. The
    /// entries' activity (viewed, exported, opened, closed...) goes to the data source's own log
    /// when it keeps one, else to the local connection log.
    /// </summary>
    public static class LogManager
    {
        private const string Tag = "Daldevel";

        #region Application log

        /// <summary>
        /// Written when the options turn on debugging or the given debug level. Without
        /// logIfTimestampEnabled the message goes to the Android log only, not the timestamped
        /// debug file (for frequent traces such as web requests).
        /// </summary>
        public static void LogDebug(string message, DebugLevel level = DebugLevel.Debug, bool logIfTimestampEnabled = true)
        {
            if (!IsDebugEnabled(level))
            {
                return;
            }

            AndroidLog.Info(Tag, message ?? string.Empty);
            if (logIfTimestampEnabled)
            {
                WriteLocal(FileManager.LogDebugFileName, "Debug", message);
            }
        }

        public static void LogDebug(Exception exception, bool includeStackTrace = true, bool includeInnerExceptions = false)
        {
            LogDebug(Describe(exception, includeStackTrace, includeInnerExceptions));
        }

        public static void LogDebugErrorWithoutErrorHandling(Exception exception)
        {
            LogDebug(exception);
        }

        public static void LogInfo(string message)
        {
            AndroidLog.Info(Tag, message ?? string.Empty);
            WriteLocal(FileManager.LogFileName, "Info", message);
        }

        /// <summary>
        /// An error the user was not told about: always recorded, unless debugOnly asks for it
        /// only while debugging.
        /// </summary>
        public static void LogSilentError(string message, bool debugOnly = false)
        {
            if (debugOnly && !IsDebugEnabled(DebugLevel.Debug))
            {
                return;
            }

            AndroidLog.Error(Tag, message ?? string.Empty);
            WriteLocal(FileManager.LogFileName, "SilentError", message);
        }

        public static void LogSilentError(Exception exception, bool debugOnly = false)
        {
            LogSilentError(Describe(exception, true, true), debugOnly);
        }

        /// <summary>
        /// Logging never calls back into ErrorManager, so this writes the same record as
        /// LogSilentError; it is the form ErrorManager itself uses.
        /// </summary>
        public static void LogSilentErrorWithoutErrorHandling(Exception exception)
        {
            LogSilentError(exception);
        }

        public static void LogError(Exception exception)
        {
            var message = Describe(exception, true, true);
            AndroidLog.Error(Tag, message);
            WriteLocal(FileManager.LogFileName, "Error", message);
        }

        #endregion

        #region Entry activity

        public static void LogConnectionViewed(Connection connection, string message, OpenSessionComment prompt = null, ConnectionLogMessage logMessage = ConnectionLogMessage.None, string username = null)
        {
            var record = CreateRecord(connection, logMessage == ConnectionLogMessage.None ? "Viewed" : logMessage.ToString(), message);
            record.Comment = prompt?.Comment;
            record.TicketNumber = prompt?.TicketNumber;
            if (!string.IsNullOrEmpty(username))
            {
                record.UserName = username;
            }

            WriteConnectionLog(record);
        }

        /// <summary>
        /// With asynchronous, the record is written on a background task so the caller does not
        /// wait on the data source.
        /// </summary>
        public static void LogConnectionInformation(LogConnectionInformationInfo info, bool asynchronous = false)
        {
            var record = CreateRecord(info.Connection, "Information", info.Message);
            record.DataSourceID = info.DataSourceID;
            record.RepositoryID = info.RepositoryID;

            if (asynchronous)
            {
                Task.Run(() => WriteConnectionLog(record));
            }
            else
            {
                WriteConnectionLog(record);
            }
        }

        public static void LogConnectionExported(Connection connection, LogConnectionExportedFormat format)
        {
            WriteConnectionLog(CreateRecord(connection, "Exported", format.ToString()));
        }

        public static void LogExportAll(bool includeCredentials, bool withMasterKey, LogConnectionExportedFormat format, ConnectionEngine engine)
        {
            var record = CreateRecord(null, "ExportAll", $"{format}; credentials: {includeCredentials}; master key: {withMasterKey}");
            record.DataSourceID = engine?.DataSource?.ID.ToString() ?? record.DataSourceID;
            record.RepositoryID = engine?.RepositoryID;
            WriteConnectionLog(record);
        }

        public static void LogEntryResurrectionFailed(Connection connection, string reason)
        {
            WriteConnectionLog(CreateRecord(connection, "ResurrectionFailed", reason));
        }

        public static void LogVPNOpened(Connection connection)
        {
            WriteConnectionLog(CreateRecord(connection, "VPNOpened", null));
        }

        /// <summary>
        /// Logged against the entry that owns the VPN, naming the VPN entry when it is another one.
        /// </summary>
        public static void LogVPNClosed(Connection owner, Connection vpnConnection)
        {
            var message = vpnConnection != null && owner != null && vpnConnection.ID != owner.ID ? vpnConnection.Name : null;
            WriteConnectionLog(CreateRecord(owner ?? vpnConnection, "VPNClosed", message));
        }

        public static void LogDocumentUpdated(Connection connection)
        {
            WriteConnectionLog(CreateRecord(connection, "DocumentUpdated", null));
        }

        public static void LogAttachmentAdded(Connection connection, string title)
        {
            WriteConnectionLog(CreateRecord(connection, "AttachmentAdded", title));
        }

        /// <summary>
        /// Logs the close of a session handed to an outside application, of which nothing more
        /// is known.
        /// </summary>
        public static void LogConnectionClosed(Connection connection)
        {
            WriteConnectionLog(CreateRecord(connection, "Closed", null));
        }

        public static void LogConnectionClosed(LogConnectionClosedInfo info)
        {
            var duration = info.ActiveTime.HasValue ? $"active {info.ActiveTime.Value:c}" : null;
            var exitCode = info.ProcessExitCode.HasValue ? $"exit code {info.ProcessExitCode}" : null;
            var record = CreateRecord(info.Connection, "Closed", string.Join("; ", new[] { duration, exitCode, info.HasSessionRecording ? "recorded" : null }.Where(s => s != null)));
            record.DataSourceID = info.DataSourceID;
            record.RepositoryID = info.RepositoryID;
            record.SessionID = info.SessionID;
            record.Comment = info.Comment;
            record.TicketNumber = info.TicketNumber;
            WriteConnectionLog(record);
        }

        /// <summary>
        /// The close-comment rules come from the data source that keeps the log; the local log
        /// asks for nothing (null).
        /// </summary>
        public static CloseLogOptions GetCloseLogOptions(Connection connection)
        {
            return (ConnectionManager.DataSource as IConnectionLogDataSource)?.GetCloseLogOptions(connection);
        }

        #endregion

        #region Private

        private static bool IsDebugEnabled(DebugLevel level)
        {
            return OptionManager.Options.Debug || OptionManager.Options.IsDebugLevel(level);
        }

        private static string Describe(Exception exception, bool includeStackTrace, bool includeInnerExceptions)
        {
            if (exception == null)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            for (var current = exception; current != null; current = includeInnerExceptions ? current.InnerException : null)
            {
                if (builder.Length > 0)
                {
                    builder.AppendLine().Append("---> ");
                }

                builder.Append(current.GetType().FullName).Append(": ").Append(current.Message);
                if (includeStackTrace && current.StackTrace != null)
                {
                    builder.AppendLine().Append(current.StackTrace);
                }
            }

            return builder.ToString();
        }

        private static ConnectionLogRecord CreateRecord(Connection connection, string action, string message)
        {
            return new ConnectionLogRecord
            {
                Action = action,
                DataSourceID = ConnectionManager.DataSourceID,
                RepositoryID = connection?.RepositoryID,
                ConnectionID = connection?.IDString,
                ConnectionName = connection?.Name,
                UserName = SecurityManager.CurrentLoggedUserName,
                Message = message,
            };
        }

        private static void WriteConnectionLog(ConnectionLogRecord record)
        {
            try
            {
                if (ConnectionManager.DataSource is IConnectionLogDataSource dataSourceLog)
                {
                    dataSourceLog.AddConnectionLog(record);
                    return;
                }

                LocalLogManager.Write(FileManager.ConnectionLogFileName, record.Action, record.ToString());
            }
            catch (Exception ex)
            {
                // The activity log must never break the action being logged.
                LogSilentError(ex);
            }
        }

        /// <summary>
        /// A failure to write the local file is reported on the Android log only.
        /// </summary>
        private static void WriteLocal(string fileName, string kind, string message)
        {
            try
            {
                LocalLogManager.Write(fileName, kind, message);
            }
            catch (Exception ex)
            {
                AndroidLog.Error(Tag, $"Unable to write the local log: {ex.Message}");
            }
        }

        #endregion
    }
}
