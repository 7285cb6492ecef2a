/*
 * IT asset kind. It exports only the entry's Host, the same single column the IP list kind uses.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: IT asset.
    /// </summary>
    public class DataEntryITAssetConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.ITAsset;

        protected override string[] CsvColumns => new[] { "Host" };
    }
}
