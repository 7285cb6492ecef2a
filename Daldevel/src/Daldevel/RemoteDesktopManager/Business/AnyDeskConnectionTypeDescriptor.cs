namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AnyDesk sessions; the host is an AnyDesk address, opened by the AnyDesk application.
    /// </summary>
    public class AnyDeskConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AnyDesk;

        public override bool SupportEmbedded => false;

        public override bool SupportExternal => true;

        public override bool SupportPing => false;

        public override bool SupportLinkableVPN => false;
    }
}
