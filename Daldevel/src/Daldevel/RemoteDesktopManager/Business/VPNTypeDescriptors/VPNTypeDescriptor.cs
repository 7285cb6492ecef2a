using System;
using Daldevel.RemoteDesktopManager.Business.VPNOpeners;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// Base of the VPN kinds. Each kind creates the opener that opens and closes its VPN.
    /// </summary>
    public abstract class VPNTypeDescriptor : BaseConnectionTypeDescriptor
    {
        private VPNOpener opener;

        public abstract VPNApplication Application { get; }

        public virtual string ApplicationSubType => null;

        public override string SubType => ApplicationSubType;

        public override object TypeValue => Application;

        public override string TypeID => "VPN" + Application + ApplicationSubType;

        public override string SvgName => SvgNames.VPN;

        public override ImagePaletteType ImagePaletteType => ImagePaletteType.VPN;

        public bool IsAddOn { get; set; }

        /// <summary>
        /// Takes a user name and password of its own.
        /// </summary>
        public virtual bool SupportCredentials => false;

        /// <summary>
        /// Can listen on a local port picked when it opens.
        /// </summary>
        public virtual bool SupportDynamicPort => false;

        /// <summary>
        /// The opener of the kind, created once; null for kinds that are resolved to another kind
        /// before opening.
        /// </summary>
        public VPNOpener CreateOpener() => opener ??= NewOpener();

        public OpenedConnection[] GetOpenedConnections() => opener?.GetOpenedConnections() ?? Array.Empty<OpenedConnection>();

        public bool IsOpened(Connection connection) => opener != null && opener.IsOpened(connection);

        public virtual void SetDynamicPort(Connection connection, int port)
        {
            throw new NotSupportedException($"{Name} does not listen on a dynamic port.");
        }

        protected abstract VPNOpener NewOpener();

        protected override string GetName() => LocalizationManager.GetEnumText(Application);
    }
}
