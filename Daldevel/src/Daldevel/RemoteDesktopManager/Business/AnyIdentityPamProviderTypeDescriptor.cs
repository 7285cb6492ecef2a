using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// PAM providers of the "any identity" kind: the systems holding accounts whose kind is described
    /// by a template (<see cref="PamProviderConnection.AnyIdentityTemplateID"/>). They are kept, not opened.
    /// </summary>
    public class AnyIdentityPamProviderTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.PamProvider;

        public override string SvgName => SvgNames.Network;

        public override bool SupportEmbedded => false;
    }
}
