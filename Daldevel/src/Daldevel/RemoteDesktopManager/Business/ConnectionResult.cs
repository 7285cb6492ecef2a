using System;
using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A session opened from an entry, as tracked by OpenedConnectionManager until it reports
    /// <see cref="IsClosed"/>. This base stands for a session handed to an outside application:
    /// it is closed once that application's process has exited, or once <see cref="Close"/> was
    /// called.
    /// </summary>
    public class ConnectionResult
    {
        private readonly DateTime openedAt = DateTime.UtcNow;
        private DateTime? closedAt;

        public ConnectionResult(Connection connection, string dataSourceID = null, Process process = null)
        {
            Connection = connection;
            ConnectionType = connection?.ConnectionType ?? default;
            ConnectionSubType = connection?.ConnectionSubType ?? string.Empty;
            DataSourceIDString = dataSourceID ?? string.Empty;
            Process = process;
        }

        /// <summary>
        /// Raised when the session is asked to come to the front.
        /// </summary>
        public event EventHandler FocusRequested;

        /// <summary>
        /// Identifies this session (one entry may be opened several times).
        /// </summary>
        public Guid ID { get; } = Guid.NewGuid();

        public string IDString => ID.ToString();

        public Connection Connection { get; }

        /// <summary>
        /// The kind the entry was opened as (kept even if the entry is edited meanwhile).
        /// </summary>
        public ConnectionType ConnectionType { get; }

        public string ConnectionSubType { get; }

        public string DataSourceIDString { get; }

        /// <summary>
        /// The outside application's process; null when none is known.
        /// </summary>
        public Process Process { get; }

        public virtual bool IsOpenedEmbedded => false;

        /// <summary>
        /// The close comment was already asked and logged, so the close is not logged again.
        /// </summary>
        public bool HasCloseComment { get; set; }

        public bool HasSessionRecording { get; set; }

        public virtual bool IsClosed
        {
            get
            {
                if (closedAt == null && HasProcessExited())
                {
                    closedAt = DateTime.UtcNow;
                }
                return closedAt != null;
            }
        }

        /// <summary>
        /// How long the session has been (or was) open.
        /// </summary>
        public TimeSpan? ActiveTime => (closedAt ?? DateTime.UtcNow) - openedAt;

        /// <summary>
        /// The exit code of the outside application once it has exited; null otherwise.
        /// </summary>
        public int? ProcessExitCode
        {
            get
            {
                try
                {
                    return Process != null && Process.HasExited ? Process.ExitCode : null;
                }
                catch (InvalidOperationException)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Ends the session: the outside application is asked to close (or killed when it has no
        /// window), and the session counts as closed from now on.
        /// </summary>
        public virtual void Close()
        {
            if (closedAt != null)
            {
                return;
            }

            try
            {
                if (Process != null && !Process.HasExited && !Process.CloseMainWindow())
                {
                    Process.Kill();
                }
            }
            catch (InvalidOperationException)
            {
                // The process is already gone.
            }
            closedAt = DateTime.UtcNow;
        }

        public virtual void Focus()
        {
            FocusRequested?.Invoke(this, EventArgs.Empty);
        }

        private bool HasProcessExited()
        {
            try
            {
                return Process != null && Process.HasExited;
            }
            catch (InvalidOperationException)
            {
                return true;
            }
        }
    }
}
