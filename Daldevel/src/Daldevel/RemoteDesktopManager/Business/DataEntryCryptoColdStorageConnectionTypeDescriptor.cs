/*
 * Cold-storage wallet kind, whose two columns reach into the entry's CryptocurrencyStorage object.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: cryptocurrency cold storage wallet.
    /// </summary>
    public class DataEntryCryptoColdStorageConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.CryptocurrencyStorage;

        /// <summary>
        /// The dot walks into the sub-object. HTML and XML exports label each value with the part
        /// after the dot, such as PrivateKey.
        /// </summary>
        protected override string[] CsvColumns => new[] { "CryptocurrencyStorage.PublicAddress", "CryptocurrencyStorage.PrivateKey" };
    }
}
