using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// The actions run on entries around their sessions: check-in, macros and scripts, refresh.
    /// </summary>
    public static class ActionService
    {
        /// <summary>
        /// When a session ends, an entry the signed-in user still has checked out is checked in.
        /// </summary>
        public static void CheckInAutomatically(Connection connection)
        {
            var state = ConnectionStateManager.GetState(connection);
            if (state == null || string.IsNullOrEmpty(state.CheckOutUserName) || ConnectionStateManager.IsCheckedOutByOtherUser(connection))
            {
                return;
            }

            state.CheckOutUserName = null;
            ConnectionStateManager.SetState(state);
        }

        /// <summary>
        /// Runs the macro/script tool on the entry; a failure is shown to the user.
        /// </summary>
        public static void ExecuteMacroScriptTool(Connection connection, Connection sessionTool, ExecuteMacroScriptMode mode)
        {
            if (sessionTool == null)
            {
                return;
            }

            var prepared = connection == null ? sessionTool : SessionToolTypeManager.Prepare(sessionTool, connection);
            var result = prepared == null ? null : SessionToolTypeManager.Run(prepared, connection);
            if (result != null && !result.Success && !string.IsNullOrEmpty(result.ErrorMessage))
            {
                UIService.ShowErrorMessage(result.ErrorMessage, false);
            }
        }

        /// <summary>
        /// Runs the typing macro on the session opened last.
        /// </summary>
        public static void ExecuteTypingMacro(Connection macro, ExecuteMacroScriptMode mode, ConnectionEngine engine)
        {
            ExecuteMacroScriptTool(OpenedConnectionManager.LastOpenConnection, macro, mode);
        }

        /// <summary>
        /// Reads the entries and their states from the current data source again and redraws them.
        /// </summary>
        public static void RefreshConnections()
        {
            EngineCurrencyManager.DataSourceEngine?.Refresh();
            ConnectionStateManager.RefreshConnectionStates();
            UIService.RefreshView(true);
        }
    }
}
