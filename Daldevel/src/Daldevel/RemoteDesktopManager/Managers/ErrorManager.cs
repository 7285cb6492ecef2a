/*
 * Decides whether an exception has been dealt with and builds the text used in error reports.
 * HandleError runs one ordered list of checks; each uses IsException, IsSQLException or
 * IsSqlConnectionTypeException to look through the exception, its InnerException chain and
 * AggregateException children for a type and optional message text, and the first match logs,
 * shows a message or hands off to ProcessConnectionException or ProcessSchemaException.
 * ProcessConnectionException uses the data source's engine, its offline security settings and the
 * exception to choose between going offline, prompting, or marking the connection cancelled, and
 * then queues a callback that clears UserCancelled. A thread-static flag makes a nested
 * HandleError call on the same thread return at once. GetErrorReportContent and BuildErrorDetails
 * only format text.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Microsoft.Data.SqlClient;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// This class handle exception from ErrorService and let a chance for non core component to handle error
    /// </summary>
    public static class ErrorManager
    {
        /// <summary>
        /// One flag per thread because of ThreadStatic. It is true while HandleError runs, so an
        /// exception raised on this thread during handling, for example by logging or a dialog, is
        /// reported as handled instead of being processed again.
        /// </summary>
        [ThreadStatic] private static bool isHandlingError;

        /// <summary>
        /// Puts an environment header in front of content: data source type and its error
        /// information, UI culture, OS, uptime and memory, installation path, terminal services
        /// flag and open connection count. It then adds details under a DETAILS banner and, when
        /// includeDiagnostic is set, a diagnostic report. The content parameter is overwritten and
        /// returned. With no data source, the type and information parts are empty strings.
        /// </summary>
        public static string GetErrorReportContent(string content, bool includeDiagnostic, string details = null)
        {
            var dataSourceType = string.Empty;
            var dataSourceInfo = string.Empty;

            if (ConnectionManager.DataSource != null)
            {
                dataSourceType = ConnectionManager.DataSource.DataSourceType.ToString();
                dataSourceInfo = ConnectionManager.DataSource.GetErrorMessageInformation();

                // The line break is added only when there is information, so an empty value leaves
                // no blank line in the header.
                if (!string.IsNullOrEmpty(dataSourceInfo))
                {
                    dataSourceInfo += "\r\n";
                }
            }
            content = $"Data source type: {dataSourceType}\r\n{dataSourceInfo}Culture: {System.Windows.Forms.Application.CurrentCulture.Name}\r\nOS: {SystemService.OSInfo}\r\n{ApplicationManager.RunningSinceText} / {ApplicationManager.MemoryUsageText}\r\nDpi: {100}%\r\nInstallation path: {FileManager.ApplicationDirectory}\r\nIn Terminal Services: {SystemUtils.IsRunningInTerminalServices.ToString().ToLower()}\r\nOpened connection: {EmbeddedViewService.ConnectionCount}\r\n\r\n{content}";

            if (!string.IsNullOrEmpty(details))
                content += "========== DETAILS ========== \r\n\r\n" + details;

            if (includeDiagnostic)
                content += "\r\n\r\n" + DiagnosticService.CreateDiagnosticReport();

            return content;
        }

        /// <summary>
        /// Returns true when the exception was consumed here and false when the caller must still
        /// handle it. The first matching check wins, so order matters. For example, a SqlException
        /// with a transport-level message matches IsSqlConnectionTypeException before the generic
        /// SqlException check further down, so the user gets the VPN hint. Every check also matches
        /// wrapped inner and aggregated exceptions.
        /// </summary>
        public static bool HandleError(Exception exception)
        {
            // This can happen when the program is closing
            if (isHandlingError)
                return true;

            // The flag is set before the try block so that the finally block clears it on every
            // return path, including an exception thrown by one of the handlers.
            isHandlingError = true;

            try
            {
                // Thread aborts are swallowed with no log and no message.
                if (IsException<ThreadAbortException>(exception))
                    return true;

                if (IsException<ObjectDisposedException>(exception))
                {
                    LogManager.LogDebug(exception);
                    return true;
                }

                // Both cases log at debug level and show the exception's own message to the user.
                if (IsException<FileNotFoundException>(exception, "Proxy") ||
                    IsException<Exception>(exception, @"Current license or ESXi version prohibits execution of the requested operation."))
                {
                    LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage(exception.Message);
                    return true;
                }

                if (IsException<RDMSLoginException>(exception))
                {
                    LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage(exception.Message);
                    return true;
                }

                if (IsException<SecurityException>(exception, "Logon failed! Invalid credentials."))
                {
                    LogManager.LogDebug(exception);
                    UIManager.ShowErrorMessage(exception.Message);
                    return true;
                }

                // Name resolution and connection failures are wrapped in TryGoOfflineException,
                // which keeps the original as its inner exception, so the connection logic can
                // offer offline mode. In ProcessConnectionException this wrapper stops the plain
                // user-cancel handling.
                if (IsException<WebException>(exception, "The remote name could not be resolved:", "Error: NameResolutionFailure", "Error: ConnectFailure (Network is unreachable)", "Unable to connect to the remote server", "Unexpected exception") || IsException<SocketException>(exception))
                {
                    LogManager.LogDebug(exception);
                    exception = new TryGoOfflineException(exception.Message, exception);
                    ProcessConnectionException(ConnectionManager.DataSource, exception);
                    return true;
                }

                // Missing framework assemblies or methods show the framework requirement message
                // instead of the raw error.
                if (IsException<WebException>(exception, "'System.Core") || IsException<FileNotFoundException>(exception, "'System.Core") || IsException<MissingMethodException>(exception))
                {
                    LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage(string.Format(MsgResources.ApplicationRequiredDotNetFrameworkX, "4.7"), true);
                    return true;
                }

                // Detached COM wrappers are ignored with no log at all.
                if (IsException<InvalidComObjectException>(exception, "COM object that has been separated from its underlying RCW cannot be used"))
                {
                    return true;
                }

                // The same cancel text is checked in several languages because matching uses the
                // Message text, which follows the system language.
                if (IsException<Win32Exception>(exception, "The operation was canceled by the user") ||
                    IsException<Win32Exception>(exception, "De bewerking is geannuleerd door de gebruiker") ||
                    IsException<Win32Exception>(exception, "L’opération a été annulée par l’utilisateur") ||
                    IsException<Win32Exception>(exception, "A operação foi cancelada pelo usuário") ||
                    IsException<Win32Exception>(exception, "Operasjonen ble avbrutt av brukeren") ||
                    IsException<Win32Exception>(exception, "El usuario ha cancelado la operación") ||
                    IsException<Win32Exception>(exception, "Der Vorgang wurde durch den Benutzer abgebrochen")
                )
                {
                    return true;
                }

                // Access violations are logged silently and reported as handled, in each listed
                // language.
                if (IsException<AccessViolationException>(exception, "Attempted to read or write protected memory") ||
                    IsException<AccessViolationException>(exception, "Es wurde versucht, im geschützten Speicher zu lesen oder zu schreiben.") ||
                    IsException<AccessViolationException>(exception, "Tentative de lecture ou d'écriture de mémoire protégée."))
                {
                    LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    return true;
                }

                // This missing assembly is swallowed with no log.
                if (IsException<FileNotFoundException>(exception, "'System.Data.SqlServerCe"))
                    return true;

                if (IsException<SEHException>(exception, "External component has thrown an exception"))
                {
                    LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    return true;
                }

                if (IsException<FileNotFoundException>(exception, "Microsoft.Web.Administration"))
                {
                    LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage(MsgResources.IISMustBeInstalledToAccessThisFeature);
                    return true;
                }

                // SQL connectivity failures are logged silently and sent to the connection and
                // offline logic with a hint about checking the VPN.
                if (IsSqlConnectionTypeException(exception))
                {
                    LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    ProcessConnectionException(ConnectionManager.DataSource, exception, MsgResources.UnableToAccessDatabaseCheckVPN);
                    return true;
                }

                // A user-cancel exception goes straight to connection handling, which marks the
                // data source as cancelled.
                if (IsException<UserCancelConnectionException>(exception))
                {
                    ProcessConnectionException(ConnectionManager.DataSource, exception);
                    return true;
                }

                if (IsException<FileNotFoundException>(exception, "System.Management.Automation"))
                {
                    LogManager.LogDebug(exception);
                    // Logs the missing PowerShell assembly and shows a prompt asking the user to
                    // install it.
                    UIService.ShowRequiredInstall(MsgResources.PleaseInstallPowerShell, "http://www.microsoft.com/en-us/download/details.aspx?id=7217");
                    return true;
                }

                if (IsException<Exception>(exception, "Windows Platform FIPS"))
                {
                    LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage(MsgResources.FIPSMustBeEnabled);
                    return true;
                }

                if (IsException<FileNotFoundException>(exception, "Could not load file or assembly 'VMware.Vim"))
                {
                    LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage(MsgResources.PleaseInstallVMwareVSpherePowerCLI);
                    return true;
                }

                // Either cast failure message shows a notice about a duplicate add-on, followed by
                // the original text.
                if (IsException<InvalidCastException>(exception, "cannot be cast to [B]") ||
                    IsException<InvalidCastException>(exception, "Unable to cast object of type 'RemoteDesktopManager.AddOn."))
                {
                    LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage("This add-on is installed twice. Please delete the file installed in the application folder to resolve the conflict:\r\n\r\n" + exception.Message);
                    return true;
                }

                if (IsException<COMException>(exception, "Illegal operation attempted on a registry key that has been marked for deletion"))
                {
                    LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage(MsgResources.UnableToCompleteOperationPendingRestart);
                    return true;
                }

                // An exception about an exited process is only logged at debug level.
                if (IsException<InvalidOperationException>(exception, "Process has exited"))
                {
                    LogManager.LogDebug(exception);
                    return true;
                }

                // This uses the int overload, so these SQL error numbers are compared with
                // SqlException.Number along the InnerException chain. A match is logged and shows
                // the schema error dialog.
                if (IsSQLException(exception, 208, 515, 547, 2627, 8152))
                {
                    LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    ProcessSchemaException(ConnectionManager.DataSource, exception);
                    return true;
                }

                // Any other SqlException, or a timeout reported as InvalidOperationException, goes
                // to connection handling with no extra message.
                if (IsException<SqlException>(exception) || IsException<InvalidOperationException>(exception, "Timeout expired"))
                {
                    ProcessConnectionException(ConnectionManager.DataSource, exception);
                    return true;
                }

                // Exceptions whose message contains this prefix are also treated as connection
                // failures.
                if (IsException<Exception>(exception, "AADSTS"))
                {
                    ProcessConnectionException(ConnectionManager.DataSource, exception);
                    return true;
                }

                if (IsException<NoInternetException>(exception))
                {
                    LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage(MsgResources.NoInternetDetected);
                    return true;
                }

                if (IsException<UserSecurityConnectionException>(exception))
                {
                    LogManager.LogDebug(exception);
                    UIService.ShowErrorMessage(exception.Message);
                    return true;
                }

                // The user is asked to refresh the data, and the exception itself is logged
                // silently.
                if (IsException<RDMSResolveException>(exception))
                {
                    LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    UIManager.ShowErrorMessage(MsgResources.UnableToResolvePasswordOrSensitiveInformationPleaseRefreshTheDataAndTryAgain);
                    return true;
                }

                // We should not catch exceptions that are not from the application.
                if (!StackContainsApplicationCode(exception))
                {
                    // An exception with a null stack trace counts as outside the application, so
                    // it is also consumed here after a silent log.
                    LogManager.LogSilentErrorWithoutErrorHandling(exception);
                    return true;
                }

                if (HandleSpecialCases(exception))
                    return true;

                // Returning false tells the caller that none of the known cases applied.
                return false;
            }
            finally
            {
                isHandlingError = false;
            }
        }

        /// <summary>
        /// Decides what a failed connection attempt leads to. Going offline sets IsReady to true,
        /// declining leaves IsReady equal to IsLogged or false, and cancel paths set UserCancelled.
        /// Whatever path returns, the finally block queues a callback that sets UserCancelled back
        /// to false, so the cancelled state lasts only until that callback runs. message is passed
        /// to the prompts as extra text.
        /// </summary>
        public static void ProcessConnectionException(BaseConnectionDataSource connectionDataSource, Exception e, string message = null)
        {
            try
            {
                // When the authentication returned a different user than requested, the connection
                // is marked not ready and cancelled, and both user names are shown.
                if (AsException<AdalUserMismatchConnectionException>(e) is { } adalUserMismatchException)
                {
                    ConnectionManager.IsReady = false;
                    connectionDataSource.UserCancelled = true;

                    UIService.ShowErrorMessage(string.Format(MsgResources.ConnectionFailedDueToMismatchOfUsersDuringTheAuthenticationProcess, adalUserMismatchException.RequestedUser, adalUserMismatchException.ReturnedUser));
                    return;
                }

                if (IsException<DisconnectConnectionException>(e))
                {
                    ConnectionManager.IsReady = false;
                    connectionDataSource.UserCancelled = true;

                    var exception = GetException<DisconnectConnectionException>(e);

                    // With no DisconnectConnectionException found, or one whose data source has no
                    // schema, nothing more is shown.
                    if (exception is not { DataSourceHasSchema: true }) return;

                    // On Retry, the queued callback clears UserCancelled first and then refreshes
                    // the connections.
                    if (UIService.ShowSchemaError(e) == System.Windows.Forms.DialogResult.Retry)
                    {
                        ThreadManager.Push(
                            () =>
                            {
                                connectionDataSource.UserCancelled = false;
                                ActionService.RefreshConnections();
                            },
                            100);
                    }

                    return;
                }

                // With offline prompts disabled, the method returns here and only the finally
                // callback runs.
                if (UIService.DisablePromptGoOffline) return;

                bool allowOffline = connectionDataSource.Engine.AllowOffline();


                // SQL errors 233, 4060 and 18456 turn offline mode off for this failure, and the
                // change is logged when connection debugging is on.
                if (IsSQLException(e, 233, 4060, 18456))
                {
                    if (allowOffline && OptionManager.Options.IsDebugLevel(DebugLevel.Connection))
                    {
                        if (AsException<SqlException>(e) is { } sqlException)
                        {
                            LogManager.LogDebug(sqlException, false, false);
                        }

                        LogManager.LogDebug("Disabling allow offline, user doesn't exist in the database.", DebugLevel.Connection);
                    }

                    allowOffline = false;
                }

                // From here on, offline handling applies only when the engine allows it and the
                // error was not one of the SQL numbers above.
                if (!allowOffline) return;


                var engine = connectionDataSource.Engine;

                // OfflineEngine is read only after LoadSecurity has run on the same engine.
                OfflineManager.LoadSecurity(engine);

                var offlineEngine = engine.OfflineEngine;

                CustomSecurity? security = null;

                if (offlineEngine != null)
                {
                    // The custom security comes from the offline user's serialized string. A
                    // missing user or security object passes null to the loader.
                    security = SerializationManager.LoadObjectFromString<CustomSecurity>(offlineEngine.User?.UserSecurity?.CustomSecurity, false);
                }
                

                // The offline branch is taken when there is no custom security or its OfflineMode
                // is neither Unknown nor Ask, and the engine reports offline mode as available.
                // For example, OfflineMode Ask leads to the else branch, which shows the
                // unable-to-connect dialog and leaves IsReady false.
                if ((security == null || (security.OfflineMode != OfflineMode.Unknown && security.OfflineMode != OfflineMode.Ask)) && connectionDataSource.Engine.OfflineModeAvailable())
                {
                    // A plain user cancel, one not wrapped as TryGoOfflineException, goes offline
                    // only if the data source was in the middle of going online. In every case it
                    // marks the data source as cancelled.
                    if (IsException<UserCancelConnectionException>(e) && !IsException<TryGoOfflineException>(e))
                    {
                        if (connectionDataSource.IsGoingOnline)
                        {
                            OfflineManager.GoOffline(connectionDataSource.Engine);
                        }

                        connectionDataSource.UserCancelled = true;
                        return;
                    }


                    // An explicit GoOfflineException, AutoGoOffline or KeepOfflineMode skips the
                    // prompt. GoOffline is called unless the exception has DisablePrompt set, but
                    // IsReady becomes true either way.
                    GoOfflineException? goOfflineObject = AsException<GoOfflineException>(e);
                    if (goOfflineObject != null || connectionDataSource.AutoGoOffline || RepositoryManager.KeepOfflineMode)
                    {
                        if (goOfflineObject is not { DisablePrompt: true })
                        {
                            OfflineManager.GoOffline(connectionDataSource.Engine);
                        }
                        ConnectionManager.IsReady = true;
                        return;
                    }

                    // If the user accepts the prompt, the application goes offline. If the user
                    // declines, IsReady follows IsLogged and the attempt is marked cancelled.
                    if (UIManager.ShowGoOfflinePrompt(connectionDataSource, e, message, true))
                    {
                        ConnectionManager.IsReady = true;
                        OfflineManager.GoOffline(connectionDataSource.Engine);
                    }
                    else
                    {
                        ConnectionManager.IsReady = connectionDataSource.IsLogged;
                        connectionDataSource.UserCancelled = true;
                    }

                    // In some cases the main window is hidden when a go offline prompt should have displayed
                    // So we bring the main window forward if it is hidden
                    UIService.RestoreApplication(UIService.FrmMain, false);

                    // When the application is still online, a second dialog follows. Yes forces
                    // offline, OK cancels, and any other result keeps the state set after the
                    // prompt.
                    if (OfflineManager.IsOffline) return;

                    switch (UIService.ShowUnableToConnectToDataSource(connectionDataSource, e, message, true))
                    {
                        case System.Windows.Forms.DialogResult.Yes:     // Ignore this one and force offline anyway
                            ConnectionManager.IsReady = true;
                            OfflineManager.GoOffline(connectionDataSource.Engine);
                            break;
                        case System.Windows.Forms.DialogResult.OK:
                            ConnectionManager.IsReady = connectionDataSource.IsLogged;
                            connectionDataSource.UserCancelled = true;
                            break;
                    }
                }
                else
                {
                    // Without offline mode, a user cancel only sets the flag. Any other failure
                    // shows the unable-to-connect dialog and marks the connection not ready.
                    if (IsException<UserCancelConnectionException>(e) && !IsException<TryGoOfflineException>(e))
                    {
                        connectionDataSource.UserCancelled = true;
                        return;
                    }

                    UIService.ShowUnableToConnectToDataSource(connectionDataSource, e, message);
                    ConnectionManager.IsReady = false;
                    connectionDataSource.UserCancelled = true;
                }
            }
            finally
            {
                // Runs even after the early returns above. A null data source is skipped here.
                ThreadManager.Push(() =>
                {
                    if (connectionDataSource != null)
                    {
                        connectionDataSource.UserCancelled = false;
                    }
                }, 500);
            }
        }

        private static bool HandleSpecialCases(Exception exception)
        {
            return false;
        }

        /// <summary>
        /// Must check for sub-type first
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exception"></param>
        /// <param name="messages"></param>
        /// <returns></returns>
        [return: MaybeNull]
        public static T AsException<T>(Exception? exception, params string[] messages) where T : Exception
        {
            if (exception == null)
                return null;

            switch (exception)
            {
                case T e when ArrayUtils.IsNullOrEmpty(messages):
                    return e;
                case T e when messages != null && messages.Any(message => !string.IsNullOrEmpty(message) && e.Message.Contains(message)):
                    return e;
            }


            // For an AggregateException, the search looks only at its InnerExceptions list.
            if (exception is not AggregateException aggregateException)
                return AsException<T>(exception.InnerException, messages);

            foreach (var e in aggregateException.InnerExceptions)
            {
                if (AsException<T>(e, messages) is { } exception2)
                    return exception2;
            }

            return null;
        }

        /// <summary>
        /// Builds the text in this order: the response URL for a WebException that has a response,
        /// then type, message and stack trace, then the extra message, then each inner exception
        /// under an INNER banner and each aggregated exception under an AGGREGATE banner. The
        /// recursive calls pass no extra message, so it appears only once, at the top.
        /// </summary>
        public static string BuildErrorDetails(Exception exception, string? extraMessage = null)
        {
            var toReturn = string.Empty;

            if (exception is WebException { Response: not null } webException)
            {
                toReturn += "Url: " + webException.Response.ResponseUri + "\r\n\r\n";
            }

            toReturn += $"{exception.GetType().Name} - {exception.Message}\r\n\r\n{exception.StackTrace}";

            if (!string.IsNullOrEmpty(extraMessage))
            {
                toReturn += $"\r\n\r\nExtra: {extraMessage}";
            }

            if (exception.InnerException is not null)
                toReturn += "\r\n\r\n------------------- INNER -----------------------\r\n\r\n" + BuildErrorDetails(exception.InnerException);

            if (exception is AggregateException aggregateException)
            {
                foreach (var e in aggregateException.InnerExceptions)
                {
                    toReturn += "\r\n\r\n------------------- AGGREGATE -----------------------\r\n\r\n" + BuildErrorDetails(e);
                }
            }

            return toReturn;
        }


        /// <summary>
        /// Must check sub class first
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="exception"></param>
        /// <param name="messages"></param>
        /// <returns></returns>
        public static bool IsException<T>(Exception? exception, params string[] messages) where T : Exception
        {
            if (exception == null)
                return false;

            switch (exception)
            {
                case T _ when ArrayUtils.IsNullOrEmpty(messages):
                    return true;
                case T _ when messages != null && messages.Any(message => !string.IsNullOrEmpty(message) && exception.Message.Contains(message)):
                    return true;
            }


            if (exception is not AggregateException aggregateException)
                return IsException<T>(exception.InnerException, messages);

            // An aggregate matches if any of its InnerExceptions matches at any depth.
            if (aggregateException.InnerExceptions.Any(e => IsException<T>(e, messages)))
                return true;

            return false;
        }

        public static bool IsSqlConnectionTypeException(Exception exception)
        {
            // These fragments cover login, network, transport-level and token-expiry failures.
            // Some appear in more than one language because Message text follows the system
            // language.
            return IsException<SqlException>(exception, "A connection was successfully established with the server, but then an error occurred during the login process.") ||
                   IsException<SqlException>(exception, "A network-related or instance-specific") ||
                   IsException<SqlException>(exception, "A transport-level error has occurred") ||
                   IsException<SqlException>(exception, "Une erreur liée au réseau ou spécifique à l'instance s'est produite") ||
                   IsException<SqlException>(exception, "Fehler auf Übertragungsebene beim Empfang von Ergebnissen vom Server.") ||
                   IsException<SqlException>(exception, "Netzwerkbezogener oder instanzspezifischer Fehler beim Herstellen einer Verbindung mit SQL Server.") ||
                   IsException<SqlException>(exception, "Token is expired");
        }

        /// <summary>
        /// Matches when any given code equals SqlException.Number, or when no codes are given and
        /// the exception is any SqlException. It follows only the InnerException chain. Example: an
        /// InvalidOperationException wrapping a SqlException with Number 2627 fails at the top and
        /// matches one level down.
        /// </summary>
        public static bool IsSQLException(Exception exception, params int[] errorCodes)
        {
            if (exception == null)
                return false;

            switch (exception)
            {
                case SqlException _ when ArrayUtils.IsNullOrEmpty(errorCodes):
                    return true;
                case SqlException _ when errorCodes != null && errorCodes.Any(c => ((SqlException)exception).Number == c):
                    return true;
            }

            return IsSQLException(exception.InnerException, errorCodes);
        }

        /// <summary>
        /// The top-level exception must itself be a SqlException. With no messages, any
        /// SqlException matches. Otherwise each SqlError message is searched for any fragment, and
        /// an exception with no errors returns false. The recursive call on InnerException returns
        /// false unless that inner exception is also a SqlException.
        /// </summary>
        public static bool IsSQLException(Exception exception, params string[] messages)
        {
            if (exception is not SqlException sqlException) return false;

            if (ArrayUtils.IsNullOrEmpty(messages))
                return true;

            var sqlExceptionItems = sqlException.Errors.Cast<SqlError>().ToArray();

            if (ArrayUtils.IsNullOrEmpty(sqlExceptionItems))
                return false;

            if (sqlExceptionItems.Any(e => messages.Any(m => e.Message.Contains(m))))
                return true;

            return IsSQLException(exception.InnerException, messages);
        }

        /// <summary>
        /// The schema error dialog is shown for e through ThreadManager.Invoke.
        /// </summary>
        public static void ProcessSchemaException(BaseConnectionDataSource connectionDataSource, Exception e)
        {
            ThreadManager.Invoke(
                () =>
                {
                    UIService.ShowSchemaError(e);
                }, false);
        }

        /// <summary>
        /// Looks for the application's name fragments in a lower-cased copy of the stack trace. A
        /// null stack trace becomes empty and returns false.
        /// </summary>
        public static bool StackContainsApplicationCode(Exception exception)
        {
            if (exception == null)
                return false;

            var stackTraceLower = exception.StackTrace != null ? exception.StackTrace.ToLower() : string.Empty;
            return stackTraceLower.Contains("daldevel") || stackTraceLower.Contains("remotedesktopmanager");
        }

        /// <summary>
        /// Returns e when it is a T. For an AggregateException, it checks only the direct inner
        /// exceptions and keeps the last DisconnectConnectionException found. It does not follow
        /// InnerException chains.
        /// </summary>
        [return: MaybeNull]
        private static T GetException<T>(Exception e) where T : Exception
        {
            if (e is T exception)
                return exception;

            if (e is not AggregateException aggregate) return null;


            T toReturn = null;

            aggregate.Handle(
                innerException =>
                {
                    if (innerException is DisconnectConnectionException disconnect)
                    {
                        toReturn = (T)(object)disconnect;
                    }
                    // Returning true marks each inner exception as handled, so Handle rethrows
                    // nothing.
                    return true;
                });

            return toReturn;
        }
    }
}
