using System.Net;
using System.Security;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Base of the type services whose entries carry a host and credentials. Each family supplies
    /// its descriptors, its look-up and the accessors it keeps; the others derive from those, and
    /// a family that keeps no such field refuses to set it.
    /// </summary>
    public abstract class BaseConnectionTypeService<TType, TDescriptor> : IBaseConnectionTypeService<TType, TDescriptor>
    {
        public abstract IConnectionTypeDescriptor[] Descriptors { get; }

        public abstract string ServiceName { get; }

        /// <summary>
        /// The descriptors of this family, typed; an element of another class is left out.
        /// </summary>
        TDescriptor[] IBaseConnectionTypeService<TType, TDescriptor>.Descriptors => Descriptors?.OfType<TDescriptor>().ToArray() ?? Array.Empty<TDescriptor>();

        public abstract TDescriptor Find(TType connectionType, string connectionSubType);

        public abstract string GetHost(Connection connection, bool resolve = false);

        public abstract string GetHostDomain(Connection connection, bool resolving = true, ConnectionEngine engine = null);

        public abstract string GetHostPassword(Connection connection, CredentialResolveMode resolving = CredentialResolveMode.None);

        public abstract string GetHostUserName(Connection connection, bool resolving = true);

        public abstract string GetHostWithPort(Connection connection);

        /// <summary>
        /// The host with everything the family adds to it; by default the host with its port.
        /// </summary>
        public virtual string GetHostExtended(Connection connection) => GetHostWithPort(connection);

        /// <summary>
        /// The host as typed in full; by default the host itself.
        /// </summary>
        public virtual string GetHostFull(Connection connection) => GetHost(connection);

        /// <summary>
        /// Whether opening the entry asks for credentials; a family without a prompt never does.
        /// </summary>
        public virtual bool GetHostHasPromptForCredentials(Connection connection) => false;

        /// <summary>
        /// The port written after the host ("host:port"), or 0 when the host carries none.
        /// </summary>
        public virtual int GetHostPort(Connection connection)
        {
            var host = GetHostWithPort(connection);
            var separator = host?.LastIndexOf(':') ?? -1;

            // An IPv6 address without brackets holds several colons and no port.
            if (separator < 0 || host.IndexOf(':') != separator && !host.Contains("]:"))
                return 0;

            return int.TryParse(host.Substring(separator + 1), out var port) && port > 0 ? port : 0;
        }

        /// <summary>
        /// Display name of the entry's type.
        /// </summary>
        public virtual string GetTypeName(Connection connection) => LocalizationManager.GetEnumText(connection.ConnectionType);

        public virtual void SetHost(Connection connection, string host) => throw NotKept("host");

        public virtual void SetHostDomain(Connection connection, string domain) => throw NotKept("domain");

        public virtual void SetHostFull(Connection connection, string host) => SetHost(connection, host);

        public virtual bool SetHostPassword(Connection connection, string password) => throw NotKept("password");

        public virtual bool SetHostPassword(Connection connection, SecureString password) => SetHostPassword(connection, password == null ? null : new NetworkCredential(string.Empty, password).Password);

        /// <summary>
        /// Writes the host back with the new port after it ("host:port"), or without one for 0.
        /// </summary>
        public virtual void SetHostPort(Connection connection, int port)
        {
            var host = GetHost(connection) ?? string.Empty;
            SetHostWithPort(connection, port > 0 ? $"{host}:{port}" : host);
        }

        public virtual void SetHostUserName(Connection connection, string userName) => throw NotKept("user name");

        public virtual void SetHostWithPort(Connection connection, string host) => SetHost(connection, host);

        private NotSupportedException NotKept(string field) => new NotSupportedException($"{ServiceName} keeps no {field} to set.");
    }
}
