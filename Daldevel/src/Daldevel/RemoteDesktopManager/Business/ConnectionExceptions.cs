namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The user declined to connect (a prompt was cancelled); nothing is shown for it.
    /// </summary>
    public class UserCancelConnectionException : Exception
    {
        public UserCancelConnectionException()
            : base("The connection was cancelled by the user.")
        {
        }

        public UserCancelConnectionException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A network failure of the data source: the connection logic offers offline mode for it.
    /// </summary>
    public class TryGoOfflineException : Exception
    {
        public TryGoOfflineException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }

        public TryGoOfflineException(Exception innerException)
            : base(innerException?.Message ?? "The data source cannot be reached.", innerException)
        {
        }
    }

    /// <summary>
    /// Asks to go offline without the prompt; with <see cref="DisablePrompt"/> the data source is
    /// only marked ready and stays online.
    /// </summary>
    public class GoOfflineException : Exception
    {
        public GoOfflineException(string message = null, bool disablePrompt = false)
            : base(message ?? "The data source went offline.")
        {
            DisablePrompt = disablePrompt;
        }

        public bool DisablePrompt { get; }
    }

    /// <summary>
    /// The data source ended the connection; when it has a schema the schema error is offered
    /// with a retry.
    /// </summary>
    public class DisconnectConnectionException : Exception
    {
        public DisconnectConnectionException(string message, bool dataSourceHasSchema = false, Exception innerException = null)
            : base(message, innerException)
        {
            DataSourceHasSchema = dataSourceHasSchema;
        }

        public bool DataSourceHasSchema { get; }
    }

    /// <summary>
    /// The account signed in during authentication is not the one that was asked for.
    /// </summary>
    public class AdalUserMismatchConnectionException : Exception
    {
        public AdalUserMismatchConnectionException(string requestedUser, string returnedUser)
            : base($"The user '{returnedUser}' signed in instead of '{requestedUser}'.")
        {
            RequestedUser = requestedUser;
            ReturnedUser = returnedUser;
        }

        public string RequestedUser { get; }

        public string ReturnedUser { get; }
    }

    /// <summary>
    /// No internet connection is available.
    /// </summary>
    public class NoInternetException : Exception
    {
        public NoInternetException(string message = null, Exception innerException = null)
            : base(message ?? "No internet connection detected.", innerException)
        {
        }
    }

    /// <summary>
    /// The security of the data source refuses the user; the message says why.
    /// </summary>
    public class UserSecurityConnectionException : Exception
    {
        public UserSecurityConnectionException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The server refused the sign-in; the message says why.
    /// </summary>
    public class RDMSLoginException : Exception
    {
        public RDMSLoginException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The server could not give a password or sensitive value of an entry.
    /// </summary>
    public class RDMSResolveException : Exception
    {
        public RDMSResolveException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
