using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Privileged (PAM) accounts of the "any identity" kind, whose account kind is described by a
    /// template (<see cref="PamConnection.AnyIdentityTemplateID"/>). They are kept, not opened.
    /// </summary>
    public class AnyIdentityPamDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.Pam;

        public override string SvgName => SvgNames.Account;

        public override ImagePaletteType ImagePaletteType => ImagePaletteType.Credential;

        public override bool SupportEmbedded => false;
    }
}
