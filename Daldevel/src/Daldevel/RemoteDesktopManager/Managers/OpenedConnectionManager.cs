/*
 * Tracks the connection watchers of open sessions in one static list that every member reads.
 * AddOpenedConnection registers a watcher, keeps a clone of its connection as the last one opened,
 * maps the result's ID string to a session ID and broadcasts an opened event. A five-second timer
 * then calls UpdateOpenedConnections, which drops watchers whose result reports closed and, for
 * each one, logs the disconnection with an optional prompted comment, may close the VPN, updates
 * the main form and runs automatic check-in. The timer is off while a sweep runs and stays on
 * afterwards only while watchers remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Kernel;
using Services.Android.Helpers;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class OpenedConnectionManager
    {
        /// <summary>
        /// Category and action names passed to BroadcastManagerHelper.SendBroadcast:
        /// AddOpenedConnection sends the opened action and the sweep sends the closed action, both
        /// under the operation category.
        /// </summary>
        public static string BroadcastActionConnectionClosed = "ConnectionClosed";
        public static string BroadcastActionConnectionOpened = "ConnectionOpened";
        public static string BroadcastActionConnectionReconnect = "ConnectionReconnect";
        public static string BroadcastCategoryConnectionOperation = "ConnectionOperation";

        /// <summary>
        /// A null session ID becomes Guid.Empty, which the Guid overload then looks up among the
        /// watchers and in the data source engine like any other ID.
        /// </summary>
        public static void Close(SessionID sessionID)
        {
            Close(sessionID?.ConnectionID ?? Guid.Empty);
        }

        /// <summary>
        /// Guarded by lockObject inside OpenedConnections, UpdateOpenedConnections and
        /// AddOpenedConnection; other members read it without the lock.
        /// </summary>
        private static readonly List<ConnectionWatcher> connectionWatchers = new List<ConnectionWatcher>();
        /// <summary>
        /// Returns a snapshot array, so callers can loop over it while the sweep removes entries
        /// from the live list; changing the array leaves the list untouched.
        /// </summary>
        public static ConnectionWatcher[] ConnectionWatchers => connectionWatchers.ToArray();
        private static readonly object lockObject = new object();
        /// <summary>
        /// Maps a result's IDString to the SessionID of its connection. AddOpenedConnection adds
        /// the entries and GetConnectionFromResultID reads them; nothing in this class removes
        /// them.
        /// </summary>
        private static readonly Hashtable resultConnectionIDs = new Hashtable();
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so each sweep runs apart
        /// from the thread that added the watchers.
        /// </summary>
        private static readonly System.Timers.Timer watchConnectionTimer = new System.Timers.Timer();

        /// <summary>
        /// Runs on first use of the class, so the five-second sweep starts as soon as any member is
        /// touched.
        /// </summary>
        static OpenedConnectionManager()
        {
            watchConnectionTimer.Elapsed += OnWatchConnectionTimer_Tick;
            watchConnectionTimer.Interval = 5 * 1000;
            watchConnectionTimer.Enabled = true;
        }

        /// <summary>
        /// Reads the count without taking lockObject.
        /// </summary>
        public static bool HasTrackedConnections => connectionWatchers.Count > 0;
        public static bool IsCurrent => UIManager.ViewMode == ViewMode.Embedded;

        /// <summary>
        /// Holds what Clone(true) returned for the most recently added watcher's connection; only
        /// ClearLastOpenConnection resets it to null.
        /// </summary>
        public static Connection LastOpenConnection { get; private set; }

        [Obsolete("Obsolete since the rework of SessionsID.Mobile")]
        public static Connection[] OpenedConnections
        {
            get
            {
                // The sweep reads this property while it already holds lockObject; C# locks are
                // re-entrant on the same thread, so that nested lock does not block.
                lock (lockObject)
                {
                    List<Connection> connections = new List<Connection>();
                    foreach (var connectionWatcher in connectionWatchers)
                    {
                        var connection = connectionWatcher.ConnectionResult.Connection;
                        // Skips results without a connection and results that report closed; for
                        // example, three watchers with one closed give a two-element array.
                        if (connection != null && !connectionWatcher.ConnectionResult.IsClosed)
                        {
                            connections.Add(connection);
                        }
                    }
                    return connections.ToArray();
                }
            }
        }

        /// <summary>
        /// A null watcher is ignored. Otherwise ConnectionResult and its Connection must be
        /// non-null, because both are dereferenced before anything is stored.
        /// </summary>
        public static void AddOpenedConnection(ConnectionWatcher connectionWatcher)
        {
            if (connectionWatcher == null)
            {
                return;
            }

            var connection = connectionWatcher.ConnectionResult.Connection;
            AnalyticsManager.AddOpenedConnectionEvent(connection);

            LastOpenConnection = connection.Clone(true);

            // The Hashtable indexer replaces an existing entry, so a second watcher with the same
            // result ID string overwrites the first mapping.
            resultConnectionIDs[connectionWatcher.ConnectionResult.IDString] =
                SessionID.FromConnection(connection);

            lock (lockObject)
            {
                connectionWatchers.Add(connectionWatcher);
            }

            // A sweep turns the timer off once the list is empty, so it has to be turned back on
            // here for the new watcher to be checked.
            watchConnectionTimer.Enabled = true;

            BroadcastManagerHelper.SendBroadcast(BroadcastCategoryConnectionOperation, BroadcastActionConnectionOpened,
                null);
        }

        /// <summary>
        /// A connection's own True or False setting wins. Any other value falls back to the global
        /// option, and a null connection gives false.
        /// </summary>
        public static bool AllowMultipleConnection(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            switch (connection.MetaInformation.AllowMultipleConnections)
            {
                case DefaultBoolean.True:
                    return true;

                case DefaultBoolean.False:
                    return false;

                default:
                    return OptionManager.Options.AllowMultipleConnectionPerSession;
            }
        }

        public static void ClearLastOpenConnection()
        {
            LastOpenConnection = null;
        }

        /// <summary>
        /// Calls Close on the result of every watcher whose connection ID matches, looping over a
        /// snapshot. The watchers stay in the list; a later sweep removes them once their result
        /// reports closed.
        /// </summary>
        public static void Close(Guid connectionId)
        {
            Connection connection = null;
            foreach (var connectionWatcher in connectionWatchers.ToArray().Where(connectionWatcher =>
                         connectionWatcher.ConnectionResult.Connection.ID == connectionId))
            {
                if (connection == null)
                {
                    connection = connectionWatcher.ConnectionResult.Connection;
                }

                connectionWatcher.ConnectionResult.Close();
            }

            // With no tracked watcher, the connection is looked up in the data source engine, so
            // the disconnect steps below still run for connections this class never tracked.
            if (connection == null)
            {
                connection = EngineCurrencyManager.DataSourceEngine.FindConnection(connectionId);
            }

            if (connection == null)
            {
                return;
            }

            // The VPN connection is run through ConnectionManager.Prepare before it is passed to
            // CloseVPN.
            if (connection.ConnectionType == ConnectionType.VPN)
            {
                connection = ConnectionManager.Prepare(connection);
                VPNManager.CloseVPN(connection, true);
            }

            EventManager.ExecuteOnAfterDisconnect(connection);
            ActionService.CheckInAutomatically(connection);

            // States are refreshed only when the state manager reports the connection running
            // elsewhere.
            if (ConnectionStateManager.IsRunningElsewhere(connection))
            {
                ConnectionStateManager.RefreshConnectionStates();
            }
        }

        /// <summary>
        /// A null process counts as closed. A process without a main window is killed, and one with
        /// a window is only asked to close, so true can come back before the process has exited.
        /// Any exception is logged silently and gives false.
        /// </summary>
        public static bool CloseProcess(System.Diagnostics.Process process, Connection connection)
        {
            try
            {
                if (process == null)
                {
                    return true;
                }

                // Process caches details such as HasExited and MainWindowHandle; Refresh discards
                // that cache so the checks below see the current state.
                process.Refresh();

                if (!process.HasExited)
                {
                    if (process.MainWindowHandle == IntPtr.Zero)
                    {
                        process.Kill();
                    }
                    else
                    {
                        process.CloseMainWindow();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return false;
            }
        }

        /// <summary>
        /// Returns the first watcher whose connection ID equals the given ID, or null; the list is
        /// read without the lock.
        /// </summary>
        public static ConnectionWatcher Find(Guid? id)
        {
            return connectionWatchers.FirstOrDefault(w => w.ConnectionResult.Connection.ID == id);
        }

        public static ConnectionWatcher FindByConnectionType(Guid connectionID, ConnectionType connectionType)
        {
            return connectionWatchers.FirstOrDefault(w =>
                w.ConnectionResult.Connection.ID == connectionID && w.ConnectionResult.Connection.ConnectionType == connectionType);
        }

        /// <summary>
        /// Focuses only the first watcher matching ID, type and main group, and returns false when
        /// none matches.
        /// </summary>
        public static bool Focus(Guid id, ConnectionType connectionType, string groupName)
        {
            foreach (var connectionWatcher in connectionWatchers)
            {
                if (connectionWatcher.ConnectionResult.Connection.ID == id &&
                    connectionWatcher.ConnectionResult.Connection.ConnectionType == connectionType &&
                    connectionWatcher.ConnectionResult.Connection.GroupMain == groupName)
                {
                    connectionWatcher.ConnectionResult.Focus();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Gives null for an unknown ID and for a stored value that is not a SessionID.
        /// Hashtable.ContainsKey throws ArgumentNullException for a null key.
        /// </summary>
        public static SessionID GetConnectionFromResultID(string resultID)
        {
            if (!resultConnectionIDs.ContainsKey(resultID))
            {
                return null;
            }

            return resultConnectionIDs[resultID] as SessionID;
        }

        /// <summary>
        /// Output follows input order, and a watcher is added once per matching input entry: input
        /// [A, A] with one tracked A of the requested type gives two entries.
        /// </summary>
        public static ConnectionWatcher[] GetOpenedConnectionsFromConnections(Connection[] currentConnections,
            ConnectionType connectionType)
        {
            if (currentConnections == null || currentConnections.IsNullOrEmpty())
            {
                return Array.Empty<ConnectionWatcher>();
            }

            List<ConnectionWatcher> openedConnectionWatchers = new List<ConnectionWatcher>();

            foreach (var connection in currentConnections)
            {
                foreach (ConnectionWatcher connectionWatcher in connectionWatchers)
                {
                    var c = connectionWatcher.ConnectionResult.Connection;
                    if (c.ConnectionType == connectionType && c.ID == connection.ID)
                    {
                        openedConnectionWatchers.Add(connectionWatcher);
                    }
                }
            }

            return openedConnectionWatchers.ToArray();
        }

        /// <summary>
        /// Needs the close-check option to be on and either an embedded view or a tracked watcher
        /// to be open.
        /// </summary>
        public static bool HasOpenedConnectionOnClose()
        {
            return OptionManager.Options.CheckOpenedConnectionOnClose &&
                   (EmbeddedViewService.HasOpenedConnections() || HasTrackedConnections);
        }

        /// <summary>
        /// Checks only the direct children, and only when HasChildrenLegacy is set; grandchildren
        /// are not visited. The parent must not be null.
        /// </summary>
        public static bool HasOpenedSubConnection(Connection parentConnection)
        {
            if (parentConnection.HasChildrenLegacy)
            {
                foreach (Connection connection in parentConnection.Children)
                {
                    if (IsOpened(connection))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// PowerShell connections always give false. A VPN that uses adapter detection is checked
        /// through VPNManager instead of the watchers. Otherwise the first watcher equal under
        /// ConnectionManager.AreEquals decides alone, so if its IsRemoteApp check fails the result
        /// is false without trying later watchers.
        /// </summary>
        public static bool IsOpened(Connection connection, bool checkForConnectionType = false)
        {
            if (connection == null || connection.ConnectionType == ConnectionType.PowerShell)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.VPN && connection.VPN.UseAdapterToDetectOpened)
            {
                return VPNManager.IsOpened(connection);
            }

            foreach (var connectionWatcher in connectionWatchers)
            {
                if (ConnectionManager.AreEquals(connectionWatcher.ConnectionResult.Connection, connection) &&
                    (!checkForConnectionType ||
                     connectionWatcher.ConnectionResult.ConnectionType == connection.ConnectionType))
                {
                    return connectionWatcher.ConnectionResult.Connection.IsRemoteApp(connection.RemoteAppName);
                }
            }

            return false;
        }

        /// <summary>
        /// The first watcher with the same ID and main group decides, through its result's
        /// IsOpenedEmbedded flag.
        /// </summary>
        public static bool IsOpenedEmbedded(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            foreach (var connectionWatcher in connectionWatchers)
            {
                if (connectionWatcher.ConnectionResult.Connection.ID == connection.ID &&
                    connectionWatcher.ConnectionResult.Connection.GroupMain == connection.GroupMain)
                {
                    return connectionWatcher.ConnectionResult.IsOpenedEmbedded;
                }
            }

            return false;
        }

        /// <summary>
        /// Logs only when the connection type reports ConnectionLogCloseMode.All. Embedded results
        /// are checked with the embedded rule and all others with the external rule.
        /// </summary>
        public static void LogDisconnection(ConnectionWatcher connectionWatcher, string comment, string ticketNumber)
        {
            if (connectionWatcher is not { ConnectionResult: not null })
            {
                return;
            }


            var connection = connectionWatcher.ConnectionResult.Connection;
            ConnectionLogCloseMode connectionLogCloseMode;

            if (connectionWatcher.ConnectionResult is EmbeddedConnectionResult)
            {
                connectionLogCloseMode = ConnectionTypeManager.SupportLogCloseEmbedded(
                    connectionWatcher.ConnectionResult.ConnectionType,
                    connectionWatcher.ConnectionResult.ConnectionSubType);
            }
            else
            {
                connectionLogCloseMode = ConnectionTypeManager.SupportLogCloseExternal(
                    connectionWatcher.ConnectionResult.ConnectionType,
                    connectionWatcher.ConnectionResult.ConnectionSubType);
            }

            if (connectionLogCloseMode == ConnectionLogCloseMode.All)
            {
                // Uses the gateway session ID from the VPN result when there is one; any null
                // along that chain falls back to the result's own ID string.
                var sessionId = connectionWatcher.VpnResult?.VPNConnection?.DaldevelGatewaySessionMetadata?.SessionID.ToString();

                if (sessionId == null)
                {
                    sessionId = connectionWatcher.ConnectionResult.IDString;
                }

                var info = new LogConnectionClosedInfo(
                    sessionId,
                    connectionWatcher.ConnectionResult.DataSourceIDString,
                    connection.RepositoryID, connection, comment, connectionWatcher.ConnectionResult.HasSessionRecording,
                    connectionWatcher.ConnectionResult.ActiveTime,
                    connectionWatcher.ConnectionResult.ProcessExitCode)
                {
                    TicketNumber = ticketNumber
                };

                LogManager.LogConnectionClosed(info);
            }
        }

        /// <summary>
        /// Gives (null, null) without a connection or close-log options. When a comment prompt is
        /// configured it returns what the dialog returns; otherwise the stored ticket passes
        /// through with no comment.
        /// </summary>
        public static (string comment, string ticket) ProcessCloseComment(Connection connection, DateTime startDate, string logTicketNumber)
        {
            if (connection == null)
            {
                return (null, null);
            }

            var info = LogManager.GetCloseLogOptions(connection);

            if (info == null)
            {
                return (null, null);
            }

            if (info.PromptComment)
            {
                return UIService.ShowConnectionLogCloseConnectionCommentView(connection.GetNameFormatted(), startDate, logTicketNumber, info.CommentRequired, info.TicketNumberRequiered);
            }

            return (null, logTicketNumber);
        }

        /// <summary>
        /// The sweep's finally block turns the timer back on while watchers remain, so it is turned
        /// off again after the final sweep. Every watcher still tracked after that sweep then gets
        /// a disconnection log, with a prompted comment when configured.
        /// </summary>
        public static void Terminate()
        {
            watchConnectionTimer.Enabled = false;
            UpdateOpenedConnections();
            watchConnectionTimer.Enabled = false;

            foreach (var connectionWatcher in ConnectionWatchers)
            {
                (string comment, string ticket) result = (null, null);

                if (connectionWatcher.ConnectionResult != null && connectionWatcher.ConnectionResult.Connection != null)
                {
                   result = ProcessCloseComment(connectionWatcher.ConnectionResult.Connection, connectionWatcher.StartDate, connectionWatcher.LogTicketNumber);
                }
                
                LogDisconnection(connectionWatcher, result.comment, result.ticket);
            }
        }

        /// <summary>
        /// Copies group, main group and name only onto the first tracked connection equal under
        /// ConnectionManager.AreEquals; the break leaves any later equal watchers unchanged.
        /// </summary>
        public static void UpdateConnectionInfo(Connection connection)
        {
            foreach (ConnectionWatcher connectionWatcher in connectionWatchers)
            {
                if (ConnectionManager.AreEquals(connectionWatcher.ConnectionResult.Connection, connection))
                {
                    connectionWatcher.ConnectionResult.Connection.Group = connection.Group;
                    connectionWatcher.ConnectionResult.Connection.GroupMain = connection.GroupMain;
                    connectionWatcher.ConnectionResult.Connection.Name = connection.Name;
                    break;
                }
            }
        }

        /// <summary>
        /// Turning the timer off stops new Elapsed events while a sweep runs, which can include a
        /// confirmation dialog; the finally block decides whether it comes back on.
        /// </summary>
        public static void UpdateOpenedConnections()
        {
            watchConnectionTimer.Enabled = false;

            // The engine is captured before the lock and later passed to the check-in for each
            // closed watcher.
            ConnectionEngine engine = EngineCurrencyManager.DataSourceEngine;

            try
            {
                lock (lockObject)
                {
                    ConnectionWatcher[] connectionWatcherArray = connectionWatchers.ToArray();

                    // Walks a snapshot from last to first and removes watchers from the live list
                    // by reference, so the removals do not disturb the loop.
                    for (int i = connectionWatcherArray.Length - 1; i >= 0; i--)
                    {
                        if (connectionWatcherArray.Length < i)
                        {
                            return;
                        }

                        ConnectionWatcher connectionWatcher = connectionWatcherArray[i];
                        // Null entries are removed from the list and produce no log, broadcast or
                        // check-in.
                        if (connectionWatcher == null)
                        {
                            connectionWatchers.Remove(null);
                            continue;
                        }

                        ConnectionResult connectionResult = connectionWatcher.ConnectionResult;

                        // Watchers without a result, or whose result is still open, stay tracked
                        // for a later sweep.
                        if (connectionResult == null || !connectionResult.IsClosed)
                        {
                            continue;
                        }

                        if (connectionWatchers.Contains(connectionWatcher))
                        {
                            connectionWatchers.Remove(connectionWatcher);
                        }

                        // Tells the host the session is gone, as AddOpenedConnection tells it of a
                        // new one.
                        BroadcastManagerHelper.SendBroadcast(BroadcastCategoryConnectionOperation, BroadcastActionConnectionClosed);

                        Connection connection = connectionResult.Connection;

                        // Jumped results and results that already have a close comment are not
                        // logged here.
                        if (!(connectionResult is JumpedConnectionResult) && !connectionResult.HasCloseComment)
                        {
                            (string comment, string ticket) result = ProcessCloseComment(connection,
                                connectionWatcher.StartDate, connectionWatcher.LogTicketNumber);

                            LogDisconnection(connectionWatcher, result.comment, result.ticket);
                        }

                        VpnResult vpnResult = connectionWatcher.VpnResult;

                        // The VPN steps run only when the watcher's VPN result reports it opened.
                        if (vpnResult is { Opened: true })
                        {
                            if (OptionManager.Options.IsDebugLevel(DebugLevel.Debug))
                            {
                                LogManager.LogDebug(
                                    $"DEBUG - Closing VPN Result Type:{connectionResult.GetType().Name}",
                                    DebugLevel.Debug);
                                LogManager.LogDebug($"DEBUG - Closing VPN IsClosed:{connectionResult.IsClosed}",
                                    DebugLevel.Debug);
                                if (connectionResult.Process == null)
                                {
                                    LogManager.LogDebug($"DEBUG - Closing VPN Process is null:true",
                                        DebugLevel.Debug);
                                    LogManager.LogDebug($"DEBUG - Closing VPN Process.HasExited:???",
                                        DebugLevel.Debug);
                                }
                                else
                                {
                                    LogManager.LogDebug($"DEBUG - Closing VPN Process is null:false",
                                        DebugLevel.Debug);
                                    // HasExited can throw, for example when no process is
                                    // associated, so the exception is swallowed to keep debug
                                    // logging from stopping the sweep.
                                    try
                                    {
                                        LogManager.LogDebug(
                                            $"DEBUG - Closing VPN Process.HasExited:{connectionResult.Process.HasExited}",
                                            DebugLevel.Debug);
                                    }
                                    catch
                                    {
                                    }
                                }

                                LogManager.LogDebug(
                                    $"DEBUG - Closing VPN Stack: \r\n{new System.Diagnostics.StackTrace()}",
                                    DebugLevel.Debug);
                            }

                            Business.VPNConnection connectionVpn = null;
                            if (connection != null)
                            {
                                connectionVpn = connection.VPN;
                            }

                            // Auto closes the VPN outright. AfterXConnections closes it only when
                            // no open connection still uses the same VPN group and the user
                            // confirms, and then it forces closing across the group. Any other
                            // close mode leaves the VPN open.
                            bool closeIt = connectionVpn is { CloseMode: VPNCloseMode.Auto };
                            bool forceCloseAllGroupVpn = false;
                            if (connectionVpn is { CloseMode: VPNCloseMode.AfterXConnections })
                            {
                                closeIt = false;
                                bool groupUsageFound = false;
                                // OpenedConnections skips results that report closed, so the
                                // connection being swept is not counted. For example, when another
                                // open connection uses the same group, no prompt is shown and the
                                // VPN stays open.
                                foreach (var openedConnection in OpenedConnections)
                                {
                                    // For an exclusive-mode connection, its inherited groups are
                                    // searched from last to first for a non-exclusive group with
                                    // the same VPN group name. Other connections are compared by
                                    // their own VPN group name.
                                    if (openedConnection != null && openedConnection.VPN.Mode == VPNMode.Exclusive)
                                    {
                                        var groups = GroupConnectionTypeManager.GetInheritedGroups(openedConnection);
                                        for (int j = groups.Length - 1; j > -1; j--)
                                        {
                                            var group = groups[j];
                                            if (group != null && group.VPN.Mode != VPNMode.Exclusive &&
                                                group.VPN.VPNGroupName == connectionVpn.VPNGroupName)
                                            {
                                                groupUsageFound = true;
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (openedConnection != null &&
                                            openedConnection.VPN.VPNGroupName == connectionVpn.VPNGroupName)
                                        {
                                            groupUsageFound = true;
                                            break;
                                        }
                                    }
                                }

                                if (!groupUsageFound)
                                {
                                    closeIt = UIService.ShowConfirmationMessage(
                                        string.Format(Properties.MsgResources.ConfirmCloseVPN, vpnResult.Name));
                                }

                                if (closeIt)
                                {
                                    forceCloseAllGroupVpn = true;
                                }
                            }

                            if (closeIt)
                            {
                                VPNManager.CloseVPN(vpnResult, forceCloseAllGroupVpn);
                            }
                        }

                        if (connectionResult != null)
                        {
                            if (UIService.FrmMain != null)
                            {
                                // The main form marks the connection disconnected only when no
                                // remaining watcher reports it opened; with a second session of
                                // the same connection still open, only the control states are
                                // refreshed.
                                if (connection != null && !IsOpened(connection))
                                {
                                    UIService.FrmMain.UpdateDisconnectedConnection(connection.ID, connection.GroupMain,
                                        connection.RemoteAppName);
                                }

                                UIService.FrmMain.SetControlStates();
                            }

                            // AfterClose runs only for results that were not opened embedded.
                            if (!connectionResult.IsOpenedEmbedded)
                            {
                                ConnectionTypeManager.AfterClose(connectionResult);
                            }
                        }

                        // Check-in runs for every closed watcher, after the log and the VPN steps.
                        PAMManager.ProcessAutomaticCheckIn(engine, connectionWatcher);
                    }

                    return;
                }
            }
            finally
            {
                // The timer stays on only while watchers remain; AddOpenedConnection turns it back
                // on for the next one.
                watchConnectionTimer.Enabled = connectionWatchers.Count > 0;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread each time the five-second interval elapses while the timer
        /// is on.
        /// </summary>
        private static void OnWatchConnectionTimer_Tick(object sender, EventArgs e)
        {
            UpdateOpenedConnections();
        }
    }
}
