using System;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The messages of the changes a synchronizer run applied, one per line.
    /// </summary>
    public class SyncConnectionLog
    {
        private readonly List<string> messages = new List<string>();

        public void AddMessage(string message)
        {
            if (!string.IsNullOrEmpty(message))
            {
                messages.Add(message);
            }
        }

        /// <summary>
        /// Empty when nothing changed.
        /// </summary>
        public string Message => string.Join(Environment.NewLine, messages);
    }
}
