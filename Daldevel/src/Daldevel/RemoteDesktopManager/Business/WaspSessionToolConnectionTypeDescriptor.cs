namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Session tool kind: WASP UI automation script.
    /// </summary>
    public class WaspSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Wasp;

        public override bool CanExecuteStandalone => true;
    }
}
