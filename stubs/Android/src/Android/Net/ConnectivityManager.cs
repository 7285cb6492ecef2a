// Stand-in for the Android host: the connectivity and Wi-Fi managers, answering from this machine's
// real network interfaces. The active network is the first interface that is up and has an address,
// preferring one with a default gateway; a gateway counts as validated internet access.
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Android.Net
{
    public enum ConnectivityType
    {
        Mobile = 0,
        Wifi = 1,
        MobileMms = 2,
        MobileSupl = 3,
        MobileDun = 4,
        MobileHipri = 5,
        Wimax = 6,
        Bluetooth = 7,
        Dummy = 8,
        Ethernet = 9,
        Vpn = 17,
    }

    public enum NetCapability
    {
        Internet = 12,
        Validated = 16,
    }

    public class ConnectivityManager : Java.Lang.Object
    {
        public Network ActiveNetwork => ActiveInterface() is NetworkInterface nic ? new Network(nic) : null;

        public NetworkInfo ActiveNetworkInfo => ActiveInterface() is NetworkInterface nic ? new NetworkInfo(nic) : null;

        public NetworkCapabilities GetNetworkCapabilities(Network network) => network == null ? null : new NetworkCapabilities(network.Interface);

        private static NetworkInterface ActiveInterface()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(nic => nic.OperationalStatus == OperationalStatus.Up
                    && nic.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && nic.NetworkInterfaceType != NetworkInterfaceType.Tunnel
                    && nic.GetIPProperties().UnicastAddresses.Any(a => a.Address.AddressFamily is AddressFamily.InterNetwork or AddressFamily.InterNetworkV6))
                .OrderByDescending(HasGateway)
                .FirstOrDefault();
        }

        internal static bool HasGateway(NetworkInterface nic) => nic.GetIPProperties().GatewayAddresses.Any(g => !g.Address.Equals(System.Net.IPAddress.Any));
    }

    public class Network : Java.Lang.Object
    {
        internal Network(NetworkInterface nic)
        {
            Interface = nic;
        }

        internal NetworkInterface Interface { get; }
    }

    public class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(NetworkInterface nic)
        {
            // From ActiveNetworkInfo this is true unless the interface went down after it was
            // picked, while Android can also report a network that is still connecting.
            IsConnected = nic.OperationalStatus == OperationalStatus.Up;
            // Any other interface type comes out as Ethernet, so Vpn, Bluetooth and Wimax, which
            // Android can report, never appear here.
            Type = nic.NetworkInterfaceType switch
            {
                NetworkInterfaceType.Wireless80211 => ConnectivityType.Wifi,
                NetworkInterfaceType.Ppp or NetworkInterfaceType.Wwanpp or NetworkInterfaceType.Wwanpp2 => ConnectivityType.Mobile,
                _ => ConnectivityType.Ethernet,
            };
        }

        public bool IsConnected { get; }

        public ConnectivityType Type { get; }
    }

    public class NetworkCapabilities : Java.Lang.Object
    {
        private readonly bool hasGateway;

        internal NetworkCapabilities(NetworkInterface nic)
        {
            hasGateway = ConnectivityManager.HasGateway(nic);
        }

        /// <summary>
        /// Any other capability answers false whatever the interface offers, while Android answers
        /// each from the network's actual capabilities.
        /// </summary>
        public bool HasCapability(NetCapability capability) => capability switch
        {
            NetCapability.Internet or NetCapability.Validated => hasGateway,
            _ => false,
        };
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        public WifiInfo ConnectionInfo => new WifiInfo(NetworkInterface.GetAllNetworkInterfaces()
            .FirstOrDefault(nic => nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 && nic.OperationalStatus == OperationalStatus.Up));
    }

    public class WifiInfo : Java.Lang.Object
    {
        internal WifiInfo(NetworkInterface nic)
        {
            // Mbps, or -1 when there is no Wi-Fi link or its speed is unknown.
            LinkSpeed = nic == null || nic.Speed <= 0 ? -1 : (int)(nic.Speed / 1_000_000);
        }

        public int LinkSpeed { get; }
    }
}
