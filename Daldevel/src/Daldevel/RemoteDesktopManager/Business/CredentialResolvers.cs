using Daldevel.RemoteDesktopManager.Managers;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How credentials are resolved; without parameters they are resolved silently.
    /// </summary>
    public class CredentialResolveParameters
    {
        /// <summary>None leaves the credentials unresolved.</summary>
        public CredentialResolveMode Mode { get; set; } = CredentialResolveMode.Resolve;
    }

    /// <summary>
    /// Resolves the user name, domain and password of a credentials set for the entry they are
    /// used by: the entry's variables are expanded in them.
    /// </summary>
    public abstract class CredentialResolver
    {
        protected CredentialResolver(CredentialsConnection credentials)
        {
            Credentials = credentials ?? new CredentialsConnection();
        }

        public CredentialsConnection Credentials { get; }

        /// <summary>The resolved credentials; empty until <see cref="Execute"/> resolved them.</summary>
        public CredentialInfo Result { get; private set; } = new CredentialInfo();

        public bool IsResolved { get; private set; }

        public void Execute(Connection connection, Connection owner, CredentialRepositoryDestination destination, ConnectionEngine engine, CredentialResolveParameters parameters = null)
        {
            if ((parameters?.Mode ?? CredentialResolveMode.Resolve) == CredentialResolveMode.None)
            {
                return;
            }

            var context = owner ?? connection;
            Result = new CredentialInfo(
                VariableManager.ReplaceVariables(Credentials.UserName, context),
                VariableManager.ReplaceVariables(Credentials.Domain, context),
                Credentials.Password);
            IsResolved = true;
        }
    }

    /// <summary>The user's own default credentials ("my personal credentials").</summary>
    public class CredentialMyPersonalCredentialResolver : CredentialResolver
    {
        public CredentialMyPersonalCredentialResolver(CredentialsConnection credentials)
            : base(credentials)
        {
        }
    }

    /// <summary>The user's own privileged account.</summary>
    public class CredentialMyPrivilegedAccountResolver : CredentialResolver
    {
        public CredentialMyPrivilegedAccountResolver(CredentialsConnection credentials)
            : base(credentials)
        {
        }
    }
}
