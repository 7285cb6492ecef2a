namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The settings of a privileged access provider entry (<see cref="Connection.PAMProvider"/>).</summary>
    [Serializable]
    public class PamProviderConnection
    {
        public string PamType { get; set; } = string.Empty;

        public string ConnectionSubType { get; set; } = string.Empty;

        public string AnyIdentityTemplateID { get; set; } = string.Empty;
    }
}
