namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: keys typed into a local application.
    /// </summary>
    public class DataEntryApplicationSendKeyConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.ApplicationSendKey;

        protected override string[] CsvColumns => new[] { "ApplicationSendKeyPath", "ApplicationSendKeyWindowTitle", "ApplicationSendKeyUsername", "ApplicationSendKeyPassword", "ApplicationSendKeyDelay" };
    }
}
