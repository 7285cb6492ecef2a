namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: entry template applied to the target entry.
    /// </summary>
    public class TemplateSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Template;
    }
}
