namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The Azure Bastion host an entry goes through (<see cref="Connection.AzureBastion"/>).</summary>
    [Serializable]
    public class AzureBastionConnection
    {
        public bool Enabled { get; set; }

        public string BastionName { get; set; } = string.Empty;

        public string ResourceGroup { get; set; } = string.Empty;

        public string SubscriptionID { get; set; } = string.Empty;

        public AzureBastionConnection Clone() => XmlCopy.Of(this);
    }
}
