namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// TeamViewer sessions; the host is a TeamViewer ID, opened by the TeamViewer application.
    /// </summary>
    public class TeamViewerConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.TeamViewer;

        public override bool SupportEmbedded => false;

        public override bool SupportExternal => true;

        public override bool SupportPing => false;

        public override bool SupportLinkableVPN => false;
    }
}
