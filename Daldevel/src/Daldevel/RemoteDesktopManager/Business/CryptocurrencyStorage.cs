namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The keys of a cryptocurrency cold storage data entry.</summary>
    [Serializable]
    public class CryptocurrencyStorage
    {
        public string PrivateKey { get; set; } = string.Empty;

        public string PublicAddress { get; set; } = string.Empty;
    }
}
