namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One vault of an .rdx (multi-vault) file: the vault's description and its entries as an
    /// <see cref="Business.RDMExport"/>. An .rdx file holds an array of these.
    /// </summary>
    public class RDMVaultExport
    {
        public string DatabaseID { get; set; } = string.Empty;

        public string VaultID { get; set; } = string.Empty;

        public string VaultName { get; set; } = string.Empty;

        public string VaultDescription { get; set; } = string.Empty;

        public bool VaultAllowOffline { get; set; }

        public RDMExport RDMExport { get; set; }
    }
}
