namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>A private key moved between entries: where it is (file or embedded data) and its pass phrase.</summary>
    public class DataPrivateKey
    {
        public PrivateKeyType PrivateKeyType { get; set; }

        public string FileName { get; set; } = string.Empty;

        public string Data { get; set; } = string.Empty;

        public string PassPhrase { get; set; } = string.Empty;
    }
}
