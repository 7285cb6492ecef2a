/*
 * Wi-Fi kind. It exports the network, security mode, base station, server address and support
 * phone as one CSV row.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: Wi-Fi network.
    /// </summary>
    public class DataEntryWifiConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Wifi;

        /// <summary>
        /// WifiWirelessSecurity exports as its enum member name, and the three Password columns
        /// stay out of the HTML export unless passwords are included.
        /// </summary>
        protected override string[] CsvColumns => new[] { "WifiNetworkName", "WifiWirelessSecurity", "WifiWirelessNetworkPassword", "WifiBaseStationName", "WifiBaseStationPassword", "WifiServerIpAddress", "WifiAirPortId", "WifiAttachedStoragePassword", "WifiSupportPhoneNumber" };
    }
}
