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

        public virtual void SetHostPort(Connection connection, int port)
        {
            connection.HostPort = port;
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
