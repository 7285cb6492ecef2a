namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The comment and ticket number the user gave when opening or viewing an entry.
    /// </summary>
    public class OpenSessionComment
    {
        public string Comment { get; set; }

        public string TicketNumber { get; set; }
    }

    /// <summary>
    /// A free message about an entry for the activity log.
    /// </summary>
    public class LogConnectionInformationInfo
    {
        public LogConnectionInformationInfo(Connection connection, string dataSourceID, string repositoryID, string message)
        {
            Connection = connection;
            DataSourceID = dataSourceID;
            RepositoryID = repositoryID;
            Message = message;
        }

        public Connection Connection { get; }

        public string DataSourceID { get; }

        public string RepositoryID { get; }

        public string Message { get; }
    }

    /// <summary>
    /// The end of a session for the activity log.
    /// </summary>
    public class LogConnectionClosedInfo
    {
        public LogConnectionClosedInfo(string sessionID, string dataSourceID, string repositoryID, Connection connection, string comment, bool hasSessionRecording, TimeSpan? activeTime, int? processExitCode)
        {
            SessionID = sessionID;
            DataSourceID = dataSourceID;
            RepositoryID = repositoryID;
            Connection = connection;
            Comment = comment;
            HasSessionRecording = hasSessionRecording;
            ActiveTime = activeTime;
            ProcessExitCode = processExitCode;
        }

        public string SessionID { get; }

        public string DataSourceID { get; }

        public string RepositoryID { get; }

        public Connection Connection { get; }

        public string Comment { get; }

        public bool HasSessionRecording { get; }

        public TimeSpan? ActiveTime { get; }

        public int? ProcessExitCode { get; }

        public string TicketNumber { get; set; }
    }

    /// <summary>
    /// What the user must give when closing a session of an entry.
    /// </summary>
    public class CloseLogOptions
    {
        public bool PromptComment { get; set; }

        public bool CommentRequired { get; set; }

        public bool TicketNumberRequiered { get; set; }
    }

    /// <summary>
    /// One record of the entries' activity log.
    /// </summary>
    public class ConnectionLogRecord
    {
        public DateTime Date { get; set; } = DateTime.UtcNow;

        public string Action { get; set; }

        public string DataSourceID { get; set; }

        public string RepositoryID { get; set; }

        public string ConnectionID { get; set; }

        public string ConnectionName { get; set; }

        public string UserName { get; set; }

        public string Message { get; set; }

        public string Comment { get; set; }

        public string TicketNumber { get; set; }

        public string SessionID { get; set; }

        public override string ToString()
        {
            return string.Join("\t", Date.ToString("o"), Action, DataSourceID, RepositoryID, ConnectionID, ConnectionName, UserName, Message, Comment, TicketNumber, SessionID);
        }
    }

    /// <summary>
    /// A data source that keeps the entries' activity log itself (on its server); other sources
    /// leave it to the local connection log.
    /// </summary>
    public interface IConnectionLogDataSource
    {
        void AddConnectionLog(ConnectionLogRecord record);

        /// <summary>
        /// The close-comment rules for the entry, or null when closing asks for nothing.
        /// </summary>
        CloseLogOptions GetCloseLogOptions(Connection connection);
    }
}
