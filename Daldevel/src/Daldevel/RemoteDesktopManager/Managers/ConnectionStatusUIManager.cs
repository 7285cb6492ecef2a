using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Checks the state of an entry before it is opened and tells the user why it cannot be.
    /// </summary>
    public static class ConnectionStatusUIManager
    {
        /// <summary>
        /// False, after a message, when the entry is expired or another user has it checked out;
        /// a check-out by another user only blocks when the entry would be checked out
        /// automatically on opening.
        /// </summary>
        public static bool ProcessStatus(Connection connection, bool automaticCheckOutPossible = true)
        {
            if (connection == null)
                return false;

            if (connection.MetaInformation.Expiration is System.DateTime expiration && expiration < System.DateTime.Now)
            {
                UIService.ShowWarningMessage(MsgResources.ThisEntryIsExpired);
                return false;
            }

            if (automaticCheckOutPossible && ConnectionStateManager.IsCheckedOutByOtherUser(connection))
            {
                UIService.ShowWarningMessage(UIResources.lblCheckedOut);
                return false;
            }

            return true;
        }
    }
}
