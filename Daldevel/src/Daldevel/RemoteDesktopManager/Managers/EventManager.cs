/*
 * Runs the actions configured on a connection at each stage of a session: initialization, before
 * connect, after connect and after disconnect. Each stage method reads its event info from the
 * connection's Events and passes it to the private Execute, which dispatches on the event type.
 * Before connect can also wake the host by Wake-on-LAN and poll a port until it answers. Before
 * connect and after disconnect send port knocks after running the event. After connect can start a
 * timer whose Elapsed handler later types a macro.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Data;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using Core;
using Timer = System.Timers.Timer;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class EventManager
	{
        /// <summary>
        /// The Elapsed handler only receives the sender, so the timer itself carries the connection
        /// the macro belongs to.
        /// </summary>
        private class MacroExecutionTimer : Timer
        {
            private readonly Connection connection;

            public MacroExecutionTimer(Connection connection)
            {
                this.connection = connection;
            }

            public Connection Connection
            {
                get { return connection; }
            }
        }

        /// <summary>
        /// With no message configured, the check passes without any UI; otherwise the outcome is
        /// whatever the UI prompt returns.
        /// </summary>
        public static Boolean PromptBeforeConnectionMessage(ConnectionEvents events)
        {
            if (String.IsNullOrEmpty(events.BeforeConnectionPromptMessage))
                return true;

            return UIService.PromptBeforeConnectionMessage(events);
        }

        /// <summary>
        /// True as soon as any one of the four event slots is a Command, Script or PowerShell
        /// event, as classified by IsRiskyEvent.
        /// </summary>
        public static bool ContainsRiskyEvent(Connection connection)
        {
            if (EventManager.IsRiskyEvent(connection.Events.AfterConnectionEvent))
                return true;
            if (EventManager.IsRiskyEvent(connection.Events.AfterDisconnectionEvent))
                return true;
            if (EventManager.IsRiskyEvent(connection.Events.BeforeConnectionEvent))
                return true;
            if (EventManager.IsRiskyEvent(connection.Events.BeforeDisconnectionEvent))
                return true;

            return false;
        }

        /// <summary>
        /// Returns false only for a null connection; the result of Execute is ignored here, and the
        /// macro is scheduled after the event has been dispatched.
        /// </summary>
        public static Boolean ExecuteOnAfterConnect(Connection connection)
        {
            if (connection == null)
                return false;

            EventManager.Execute(connection.Events.GetAfterConnectEvent(), connection);

            if (connection.Events.AfterConnectionTypingMacroEnabled)
                ExecuteTypingMacro(connection);

            return true;
        }

        public static Boolean ExecuteOnAfterDisconnect(Connection connection)
        {
            if (connection == null)
                return false;

            var info = connection.Events.GetAfterDisconnectEvent();

            // Check-in uses the engine's stored copy, found by ID, and happens before the event
            // runs. The port knocks below are sent whatever Execute returned.
            ActionService.CheckInAutomatically(EngineCurrencyManager.DataSourceEngine.FindConnection(connection.ID));

            var returnValue = EventManager.Execute(info, connection);

            if (!connection.Events.AfterDisconnectionPortKnocks.IsNullOrEmpty())
                PortKnockManager.Knock(new PortKnockManager.KnockInfo(
                    connection.Host, connection.Events.AfterDisconnectionPortKnocks
                        .OrderBy(x => x.SortPriority)
                        .Select(x => (x.Port, x.ToSocketProtocolType())).ToArray()));

            return returnValue;
        }

        public static Boolean ExecuteOnBeforeConnect(Connection connection)
        {
            if (connection == null)
                return false;

            // The event's result is held and returned at the end. Wake-on-LAN failure or an
            // unreachable host returns false, even if the event succeeded.
            var result = EventManager.Execute(connection.Events.GetBeforeConnectEvent(false), connection);

            switch (connection.Events.BeforeConnectionPowerOnMode)
            {
                case BeforeConnectionPowerOnMode.None:
                    break;
                case BeforeConnectionPowerOnMode.WakeOnLan:

                    AnalyticsManager.AddFeatureEvent(FeatureType.Events, "Execute on Before Connect", "Open Session");

                    if (!PingManager.WakeUp(connection))
                    {
                        UIService.ShowErrorMessage(MsgResources.WakeOnLANFailedPleaseVerifyYourSettings);
                        return false;
                    }

                    // A HostPort below 1 counts as unset, so a HostPort of 0 probes the connection
                    // type's default port.
                    var port = !(connection.HostPort < 1) ? connection.HostPort : ConnectionTypeManager.GetDefaultPort(connection);
                    var reachable = false;

                    UIService.ShowWaitProgress(string.Format(MsgResources.TryingToReachHostOnPortX, port), delegate
                    {
                        // Probes at most RetryCount + 1 times and stops at the first success. For
                        // example, a retry count of 2 allows three probes, each bounded by the
                        // scan timeout.
                        for (var i = 0; !reachable && i <= connection.Events.BeforeConnectionWOLRetryCount; i++)
                        {
                            reachable = PingManager.IsPortReachable(connection.Host, port, connection.Events.BeforeConnectionWOLPortScanTimeout);
                        }
                    });

                    if (!reachable)
                    {
                        UIService.ShowErrorMessage(String.Format(MsgResources.TheHostIsUnreachableOnPortX, port));
                        return false;
                    }
                    break;
                default:
                    break;
            }

            // Knocks are sent in ascending SortPriority as (port, protocol) pairs.
            if (!connection.Events.BeforeConnectionPortKnocks.IsNullOrEmpty())
                PortKnockManager.Knock(new PortKnockManager.KnockInfo(
                    connection.Host, connection.Events.BeforeConnectionPortKnocks
                        .OrderBy(x => x.SortPriority)
                        .Select(x => (x.Port, x.ToSocketProtocolType())).ToArray()));

            return result;
        }

        public static Boolean ExecuteOnConnectionInit(Connection connection)
        {
            if (connection == null)
                return false;

            // When the prompt is marked late it is skipped here and initialization succeeds.
            if (connection.Events.BeforeConnectionPromptMessageLate)
                return true;

            return EventManager.PromptBeforeConnectionMessage(connection.Events);
        }

		public static void ExecuteTypingMacro(Connection connection)
		{
			// Returns early when the selected mode lacks its required value: macro text for
			// FetchScript, or a macro ID for UseMacro.
			if (connection.Events.AfterConnectionMode == AfterConnectionMacroMode.FetchScript && string.IsNullOrEmpty(connection.Events.AfterConnectionTypingMacro))
				return;

			if (connection.Events.AfterConnectionMode == AfterConnectionMacroMode.UseMacro && string.IsNullOrEmpty(connection.Events.AfterConnectionTypingMacroID))
				return;

			var timer = new MacroExecutionTimer(connection);
			timer.Elapsed += ExecuteTimer_Elapsed;
			// The delay is configured in seconds. Connection types other than ExecuteMacro get an
			// extra 500 ms, so a delay of 3 gives 3500 ms and a delay of 0 gives 500 ms.
			var initialDelay = connection.Events.AfterConnectionTypingMacroInitialDelay * 1000;

			if (connection.ConnectionType != ConnectionType.ExecuteMacro)
				initialDelay += 500;

			// Only an ExecuteMacro connection with no delay reaches 0 here. It falls back to 100
			// ms because System.Timers.Timer rejects an interval that is not positive.
			timer.Interval = initialDelay != 0 ? initialDelay : 100;
			timer.Start();
		}

		public static bool IsRiskyEvent(ConnectionEventType eventType)
		{
			if (eventType == ConnectionEventType.Command)
				return true;
			if (eventType == ConnectionEventType.Script)
				return true;
			if (eventType == ConnectionEventType.PowerShell)
				return true;

			return false;
		}

		/// <summary>
		/// Resolves the policy in effect: None is treated as PromptUser, UserConfigured defers to
		/// the root connection's setting, and any other value is returned as set.
		/// </summary>
		public static RiskyEvents RiskyEvents(ConnectionEngine engine = null)
		{
			if (engine == null)
				engine = EngineCurrencyManager.DataSourceEngine;

			if (engine.DataSourceSettings.RiskyEvents == Daldevel.RemoteDesktopManager.RiskyEvents.None)
				return Daldevel.RemoteDesktopManager.RiskyEvents.PromptUser;

			if (engine.DataSourceSettings.RiskyEvents == Daldevel.RemoteDesktopManager.RiskyEvents.UserConfigured)
				return engine.RootConnection.RiskyEvents;
			else
				return engine.DataSourceSettings.RiskyEvents;
		}

		/// <summary>
		/// Returns false for a null info, or for an ExecuteConnection target the user may not run.
		/// Every other case returns true, including a missing target or an unhandled event type.
		/// </summary>
		private static Boolean Execute(ConnectionEventInfo info, Connection connection, OpenSessionComment prompt = null)
		{
			if (info == null)
				return false;

			switch (info.EventType)
			{
                case ConnectionEventType.None:
                    return true;
				case ConnectionEventType.Command:
                    BusinessHelper.RunCommandLine(info.CommandLine, info.UseDefaultWorkingDirectory, null, info.WaitForExit, info.Timeout, info.RunAsAdmin, true, info.Pause, info.WaitBeforeStart);
					return true;
				case ConnectionEventType.Script:
                    // Same call as Command, except that it passes the script file name instead of
                    // the command line.
                    BusinessHelper.RunCommandLine(info.ScriptFileName, info.UseDefaultWorkingDirectory, null, info.WaitForExit, info.Timeout, info.RunAsAdmin, true, info.Pause, info.WaitBeforeStart);
                    return true;
				case ConnectionEventType.Prompt:
					if (!string.IsNullOrEmpty(info.PromptMessage))
						UIService.ShowMessage(info.PromptMessage);
					return true;
				case ConnectionEventType.ExecuteConnection:
					var found = EngineCurrencyManager.DataSourceEngine.FindConnection(info.MacroScriptConnectionID);
					if (found == null)
						return true;

					// Temporary access is consulted only when the role check denies execution;
					// either one granting access is enough.
					if (!SecurityRoleManager.CanExecute(found) && TemporaryAccessManager.ValidateTemporaryAccess(found, SecurityRoleRight.CanExecute, false, true) != TemporaryAccessResult.Ok)
						return false;

					ActionService.ExecuteMacroScriptTool(connection, found, ExecuteMacroScriptMode.FetchgScriptFromToolTip);
					return true;
				case ConnectionEventType.CopyToClipboard:
					// Variables in the configured text are expanded before it reaches the
					// clipboard.
					ClipboardManager.Copy(VariableManager.ExpandVariables(info.CopyToClipboard));
					return true;
				default:
					return true;
			}
		}

		private static void ExecuteTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			var t = sender as Timer;
			if (t == null)
				return;

			// Stopping on the first tick makes the timer fire once, because a System.Timers.Timer
			// repeats by default.
			t.Stop();
			var timer = t as MacroExecutionTimer;
			if (timer == null)
				return;

			// Only UseMacro mode acts here: the macro connection is looked up by its ID in the
			// current data source engine and typed.
			if (timer.Connection.Events.AfterConnectionMode == AfterConnectionMacroMode.UseMacro)
			{
				ActionService.ExecuteTypingMacro(
				 EngineCurrencyManager.DataSourceEngine.FindConnection(timer.Connection.Events.AfterConnectionTypingMacroID), ExecuteMacroScriptMode.FetchgScriptFromToolTip, EngineCurrencyManager.DataSourceEngine);
			}
		}
	}
}
