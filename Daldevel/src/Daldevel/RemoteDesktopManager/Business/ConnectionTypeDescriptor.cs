using System;
using System.Linq;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Base of the session kinds (RDP, SSH, web...) held by the connection type registry.
    /// </summary>
    public abstract class ConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract ConnectionType ConnectionType { get; }

        public override object TypeValue => ConnectionType;

        public override string TypeID => ConnectionType + SubType;

        public virtual SubTemplateDescriptor[] SubTemplateDescriptors => Array.Empty<SubTemplateDescriptor>();

        /// <summary>
        /// Applies the sub template with this id; an unknown or empty id leaves the template as is.
        /// </summary>
        public void ApplySubTemplate(Connection template, string subTemplateId)
        {
            SubTemplateDescriptors.FirstOrDefault(s => s.SubTemplateID == subTemplateId)?.Apply(template);
        }

        /// <summary>
        /// The port the protocol listens on when the entry sets none; 0 when the kind has no port.
        /// </summary>
        public virtual int DefaultPort => 0;

        /// <summary>
        /// The URL scheme of the kind ("rdp", "ssh"...); empty when it has no URL form.
        /// </summary>
        public virtual string UrlScheme => string.Empty;

        public virtual string DefaultOS => string.Empty;

        /// <summary>
        /// Reachable by ping or port scan: by default when the kind has a port.
        /// </summary>
        public virtual bool SupportPing => DefaultPort > 0;

        /// <summary>
        /// Shown inside the application.
        /// </summary>
        public virtual bool SupportEmbedded => true;

        /// <summary>
        /// Handed to an outside application.
        /// </summary>
        public virtual bool SupportExternal => false;

        public virtual bool SupportOpen => SupportEmbedded || SupportExternal;

        public virtual bool SupportFullScreen => SupportEmbedded;

        public virtual bool SupportReconnectEmbedded => SupportEmbedded;

        public virtual bool SupportConsole => false;

        public virtual bool SupportNoConsole => false;

        public virtual bool SupportLogOff => false;

        public virtual bool SupportBatchEdit => true;

        public virtual bool SupportUserSettings => true;

        public virtual bool SupportNavigateTo => false;

        public virtual bool SupportAttachedDocument => false;

        /// <summary>
        /// Opens without credentials (the remote side asks for them).
        /// </summary>
        public virtual bool SupportNoCredentialLogon => true;

        /// <summary>
        /// May go through a VPN, SSH tunnel or gateway entry.
        /// </summary>
        public virtual bool SupportLinkableVPN => DefaultPort > 0;

        public virtual bool SupportSecureGateway => false;

        public virtual ConnectionLogCloseMode LogCloseEmbedded => ConnectionLogCloseMode.All;

        public virtual ConnectionLogCloseMode LogCloseExternal => ConnectionLogCloseMode.None;

        public virtual bool IsPlatformSupported => true;

        public virtual string GetHost(Connection connection) => connection.Host;

        public virtual void SetHost(Connection connection, string host) => connection.Host = host ?? string.Empty;

        public virtual int GetHostPort(Connection connection) => connection.HostPort > 0 ? connection.HostPort : DefaultPort;

        public virtual void SetHostPort(Connection connection, int port)
        {
            connection.HostPort = port;
        }

        public virtual string GetHostWithPort(Connection connection) => connection.HostWithPort;

        public virtual void SetHostWithPort(Connection connection, string host) => connection.HostWithPort = host ?? string.Empty;

        /// <summary>
        /// The host as typed, with what the kind adds to it (a port, a path).
        /// </summary>
        public virtual string GetHostFull(Connection connection) => connection.HostFull;

        public virtual void SetHostFull(Connection connection, string host) => connection.HostFull = host;

        /// <summary>
        /// The URL that opens the entry: the scheme of the kind with the host and port, or the
        /// host itself when it already is a URL.
        /// </summary>
        public virtual string GetUrl(Connection connection)
        {
            var host = GetHostWithPort(connection);
            if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(UrlScheme) || host.Contains("://"))
                return host;

            return UrlScheme + "://" + host;
        }

        public virtual void SetUrl(Connection connection, string url)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && !uri.IsFile)
            {
                SetHost(connection, uri.Host);
                if (!uri.IsDefaultPort && uri.Port > 0)
                    SetHostPort(connection, uri.Port);
            }
            else
            {
                SetHostWithPort(connection, url);
            }
        }

        public virtual string GetUserName(Connection connection) => connection.HostUserName;

        public virtual void SetUserName(Connection connection, string userName) => connection.HostUserName = userName ?? string.Empty;

        public virtual string GetDomain(Connection connection) => connection.HostDomain;

        public virtual void SetDomain(Connection connection, string domain) => connection.HostDomain = domain ?? string.Empty;

        public virtual string GetPassword(Connection connection) => connection.HostPassword;

        public virtual void SetPassword(Connection connection, string password) => connection.HostPassword = password;

        /// <summary>
        /// The settings object that holds the kind's private key; null when the kind takes none.
        /// </summary>
        public virtual PrivateKeySettings GetPrivateKeySettings(Connection connection) => null;

        /// <summary>
        /// The entry's settings as XML elements, for the XML export; the password only when it may
        /// be revealed.
        /// </summary>
        public string ExportToXml(Connection connection, bool revealPassword)
        {
            var columns = GetCsvColumns(connection);
            var values = GetCsvValues(connection, revealPassword);
            var xml = new System.Text.StringBuilder();
            for (int i = 0; i < columns.Length && i < values.Length; i++)
            {
                xml.Append('<').Append(columns[i]).Append('>').Append(System.Security.SecurityElement.Escape(values[i] ?? string.Empty)).Append("</").Append(columns[i]).Append('>');
            }
            return xml.ToString();
        }

        public virtual string[] GetCsvColumns(Connection connection) => new[] { "Host", "Port", "UserName", "Domain", "Password" };

        /// <summary>
        /// Values in the order of GetCsvColumns; the password stays empty unless it may be revealed.
        /// </summary>
        public virtual string[] GetCsvValues(Connection connection, bool allowRevealPassword)
        {
            return new[] { connection.Host, connection.HostPort > 0 ? connection.HostPort.ToString() : string.Empty, connection.HostUserName, connection.HostDomain, allowRevealPassword ? connection.HostPassword : string.Empty };
        }

        protected override string GetName() => LocalizationManager.GetEnumText(ConnectionType);
    }
}
