/*
 * Checks whether hosts and the device's own network can be reached, using Android's connectivity
 * and Wi-Fi services, and sends Wake-on-LAN packets. IsOnline(Connection) turns a connection into
 * an IsOnlineParameter and chooses a port scan when a port is set or a ping when it is not. It
 * records the outcome in the shared status table, which GetIsOnlineResult later reads under the
 * same lock. Before any probe is sent, both check paths resolve the host through the
 * timeout-bounded ResolveHostIP and require IsNetworkAvailable. The Android system services are
 * fetched lazily and cached in static fields, so a failed lookup is simply tried again on the next
 * access.
 */
using Daldevel.NetworkManagement;
using Daldevel.NetworkManagement.NetworkScan;
using Daldevel.RemoteDesktopManager.Business;
using Android.Net;
using Android.Net.Wifi;
using Java.Net;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

#region MonoAndroid

using Log = Daldevel.RemoteDesktopManager.Managers.LogManager;
using Core;
using Android.App;
using UIService = Daldevel.RemoteDesktopManager.Kernel.UIService;

#endregion

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Contains published methods and classes;
    /// </summary>
    public static class PingManager
    {
        #region PingResult
        /// <summary>
        /// Read-only outcome of one ping: every value is fixed by the constructor because the
        /// setters are private.
        /// </summary>
        public class PingResult
        {
            public PingResult(string resolvedIP, string resolvedHostname, bool success, float milliseconds, bool timeout = false, string errorMessage = null)
            {
                ResolvedIP = resolvedIP;
                ResolvedHostname = resolvedHostname;
                Success = success;
                Milliseconds = milliseconds;
                Timeout = timeout;
                // A timeout always takes precedence: when timeout is true, the errorMessage
                // argument is discarded and the standard timed-out text is stored instead.
                ErrorMessage = Timeout ? MsgResources.CommandTimedOutBang : errorMessage;
            }

            public string ErrorMessage { get; private set; }
            public string ResolvedIP { get; private set; }
            public string ResolvedHostname { get; private set; }
            public float Milliseconds { get; private set; }
            public bool Success { get; private set; }
            public bool Timeout { get; private set; }
        }
        #endregion

        /// <summary>
        /// Indicates if automatic server monitoring option enabled.
        /// </summary>
        public static bool CheckForServerAvailability
        {
            get { return OptionManager.Options.CheckForServerAvailability; }
        }

        /// <summary>
        /// Last known availability for each connection ID. IsOnline(Connection) writes it and
        /// GetIsOnlineResult reads it, and each access in this class takes lock(status) so that
        /// checks on different threads can record results side by side.
        /// </summary>
        private static readonly Hashtable status = new Hashtable();

        /// <summary>
        /// Null until the first successful lookup in DeviceConnectivityManager; it stays null after
        /// a failed lookup, so the lookup is attempted again next time.
        /// </summary>
        private static ConnectivityManager connectivityManager;
        private static WifiManager wifiManager;
        /// <summary>
        /// Cache for Dns.GetHostName used by HostName. An empty value, including the string.Empty
        /// stored after a failure, makes the next read try again.
        /// </summary>
        private static string hostName;

        public static int Bandwidth
        {
            get
            {
                // Returns 0 when either service is unavailable. A link speed exists only for
                // Wi-Fi, where Android reports it in Mbps, so mobile and other network types also
                // give 0.
                if (DeviceConnectivityManager == null || DeviceWifiManager == null)
                {
                    return 0;
                }

                if (DeviceConnectionType == ConnectivityType.Wifi)
                {
                    return DeviceWifiManager.ConnectionInfo.LinkSpeed;
                }

                return 0;
            }
        }

        public static ConnectivityType DeviceConnectionType
        {
            get
            {
                // Dummy stands for "no usable connectivity information", whether the service
                // itself is missing or no network is active.
                if (DeviceConnectivityManager == null)
                {
                    return ConnectivityType.Dummy;
                }

                // ActiveNetworkInfo is null when no network is active, which is reported as Dummy.
                return DeviceConnectivityManager.ActiveNetworkInfo?.Type ?? ConnectivityType.Dummy;
            }
        }

        public static ConnectivityManager DeviceConnectivityManager
        {
            get
            {
                try
                {
                    // The service is looked up once and then reused. If the lookup throws, the
                    // field stays null, and each later access repeats the lookup and shows the
                    // permission message again.
                    if (connectivityManager == null)
                    {
                        connectivityManager = (ConnectivityManager)global::Android.App.Application.Context.ApplicationContext.GetSystemService(Android.Content.Context.ConnectivityService);
                    }
                    return connectivityManager;
                }
                catch (Exception)
                {
                    UIService.ShowErrorMessage(MsgResources.UnableGetConnectedStateDoYouHaveACCESS_NETWORK_STATEPermission, false);
                    return null;
                }
            }
        }

        public static WifiManager DeviceWifiManager
        {
            get
            {
                try
                {
                    if (wifiManager == null)
                    {
                        wifiManager = (WifiManager)global::Android.App.Application.Context.ApplicationContext.GetSystemService(Android.Content.Context.WifiService);
                    }
                    return wifiManager;
                }
                catch (Exception)
                {
                    UIService.ShowErrorMessage(MsgResources.UnableGetWIFIManagerDoYouHaveACCESS_WIFI_STATEPermission, false);
                    return null;
                }
            }
        }

        public static bool HasActiveInternetConnection
        {
            get
            {
                // Reading the property fills the cached connectivityManager field, which the next
                // line tests directly.
                var cm = DeviceConnectivityManager;

                // ActiveNetwork is only available from Android M (API 23) onward. On older
                // versions, or when the service is missing, the check falls back to a blocking
                // HTTP request through IsUrlOnline.
                if (connectivityManager == null || Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.M)
                {
                    return IsUrlOnline("https://www.google.com");
                }

                var network = connectivityManager.ActiveNetwork;
                var capabilities = cm.GetNetworkCapabilities(network);

                // Internet only means the network claims internet access; Validated means the
                // system has confirmed it actually works, so both are required. Null capabilities,
                // as when no network is active, give false.
                return capabilities != null
                       && capabilities.HasCapability(NetCapability.Internet)
                       && capabilities.HasCapability(NetCapability.Validated);
            }
        }

        public static bool IsDataConnectionMobile
        {
            get
            {
                var cm = DeviceConnectivityManager;

                if (cm == null)
                {
                    return false;
                }

                if (cm.ActiveNetworkInfo == null)
                {
                    return false;
                }

                if (!cm.ActiveNetworkInfo.IsConnected)
                {
                    return false;
                }

                // Every mobile sub-type counts as mobile: DUN tethering, high-priority, MMS and
                // SUPL. A missing or disconnected active network has already returned false above.
                var type = cm.ActiveNetworkInfo.Type;

                return (type == ConnectivityType.Mobile
                        || type == ConnectivityType.MobileDun
                        || type == ConnectivityType.MobileHipri
                        || type == ConnectivityType.MobileMms
                        || type == ConnectivityType.MobileSupl);

            }
        }

        //Check if Network is Up
        //http://stackoverflow.com/questions/11270177/connection-or-no-connection-with-internet
        public static bool IsNetworkAvailable
        {
            get
            {
                var cm = DeviceConnectivityManager;

                if (cm == null)
                {
                    return false;
                }

                var info = cm.ActiveNetworkInfo;

                // Comparing with true turns a null ActiveNetworkInfo, meaning no active network,
                // into false.
                if (info?.IsConnected == true)
                {
                    return true;
                }

                return false;
            }
        }

        #region IsOnline

        public static bool IsOnline(Connection connection)
        {
            // When the host is null or empty, nothing is recorded, so GetIsOnlineResult keeps
            // reporting whatever was stored earlier for this connection.
            if (connection == null || string.IsNullOrEmpty(connection.Host))
            {
                return false;
            }

            IsOnlineParameter isOnlineParameters = connection.ToIsOnlineParameter();
            // The connection's port decides the method and replaces any Method already on the
            // parameter: a port of 1 or more means a port scan, and 0 or a negative port means a
            // ping.
            isOnlineParameters.Method = isOnlineParameters.Port > 0 ? PingConnectionMethod.PortScan : PingConnectionMethod.Ping;

            bool isOnline = IsOnline(isOnlineParameters);
            // Kept as the connection's last known status for GetIsOnlineResult.
            lock (status)
            {
                status[connection.ID] = isOnline ? ConnectionIsAvailable.IsAvailable : ConnectionIsAvailable.IsNotAvailable;
            }

            return isOnline;
        }

        public static bool IsPingReachable(string host, int msTimeout = 1000)
        {
            // An empty host returns false without pinging. Otherwise only the platform ping
            // helper's Success flag is passed back.
            if (string.IsNullOrEmpty(host))
            {
                return false;
            }

            global::Services.Android.NetworkManagementPing pingManager = new global::Services.Android.NetworkManagementPing(host);
            var res = pingManager.Ping();
            return res.Success;
        }

        //msTimeout = 1000 = 1 second
        public static bool IsPortReachable(string host, int port = 80, int msTimeout = 1000)
        {
            // ResolveHostIP gives back the original text when resolution fails, so an unresolvable
            // name still goes to the scanner unless the network is down.
            string ip = ResolveHostIP(host) ?? host;

            if (string.IsNullOrEmpty(ip) || !IsNetworkAvailable)
            {
                return false;
            }

            // The scanner reports its result through the FoundPort event. The completion source
            // turns that callback into a return value, and TrySetResult ignores any callbacks
            // after the first.
            var tcs = new TaskCompletionSource<bool>();
            PortScanner portScanner = new PortScanner();

            // The handler is attached before Scan starts, so a result raised synchronously inside
            // Scan is still captured.
            portScanner.FoundPort += (portIp, p, success) => { tcs.TrySetResult(success); };
            portScanner.Scan(ip, port, msTimeout);

            // Blocks the calling thread until the scanner raises FoundPort for this scan.
            return tcs.Task.Result;
        }

        public static bool IsUrlOnline(string url)
        {
            if (!IsNetworkAvailable)
            {
                return false;
            }
            try
            {
                // The request runs on a thread-pool task while the caller waits for it. This keeps
                // the network call off the calling thread, which Android rejects when that thread
                // is the UI thread.
                var task = System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        // Create HttpURLConnection to target url
                        var connection = (HttpURLConnection)new URL(url).OpenConnection();

                        // Set HTTP request properties
                        connection.SetRequestProperty("User-Agent", "Test");
                        connection.SetRequestProperty("Connection", "close");
                        // The 2000 ms limit applies only to establishing the connection, and only
                        // an HTTP 200 response counts as online; any other status gives false.
                        connection.ConnectTimeout = 2000;
                        connection.Connect();
                        return (connection.ResponseCode == HttpStatus.Ok);
                    }
                    catch (Exception ex)
                    {
                        // Failures inside the task are logged and turned into false, so the task
                        // itself completes normally.
                        Log.LogSilentError(ex, true);
                        return false;
                    }
                });

                task.Wait();
                return task.Result;
            }
            catch (Exception ex)
            {
                // Catches anything that Wait or Result rethrows, so the caller only ever sees true
                // or false.
                Log.LogSilentError(ex, true);
                return false;
            }
        }

        public static string ResolveHostIP(string hostname)
        {
            return ResolveHostIPWithTimeout(hostname, 3000);
        }

        /// <summary>
        /// Returns the resolved address, or the input host unchanged when resolution yields nothing
        /// or takes longer than msTimeout. For example, with a 3000 ms limit and a lookup that
        /// takes 5 s, the host text is returned while the lookup keeps running in the background.
        /// The host must not be null, because ResolveHostname calls ToLowerInvariant on it.
        /// </summary>
        public static string ResolveHostIPWithTimeout(string host, int msTimeout)
        {
            var task = Task.Run(() =>
            {
                return ResolveHostname(host) ?? host;
            });

            task.Wait(msTimeout);

            return (task.IsCompleted ? task.Result : null) ?? host;
        }

        /// <summary>
        /// Steps are tried in order: localhost is returned as typed, an IP literal is normalized
        /// (for example "0:0:0:0:0:0:0:1" becomes "::1"), a name is looked up through system DNS,
        /// and finally through DNSManager.
        /// </summary>
        public static string ResolveHostname(string hostname)
        {
            if (hostname.ToLowerInvariant() == "localhost") {
                return hostname;
            }

            //If an ip was inputed just reformat it correctly;
            IPAddress ipAsAddress = null;
            bool isIp = false;

            try
            {
                isIp = IPAddress.TryParse(hostname, out ipAsAddress);
            }
            catch
            {
                
            }


            if (isIp)
            {
                return ipAsAddress.ToString();
            }

            //If it's a hostname try to resolve it as an ip
            IPHostEntry ipHostEntry = null;
            
            try
            {
                ipHostEntry = Dns.GetHostEntry(hostname);
            }
            catch
            {
                
            }

            // Takes the first address in the order DNS returned them, which may be IPv4 or IPv6.
            if (ipHostEntry != null && ipHostEntry.AddressList.Length > 0)
            {
                return ipHostEntry.AddressList[0].ToString();
            }

            // Last resort when system DNS fails or returns no addresses; null is returned if this
            // lookup also finds nothing.
            return DNSManager.GetHostByName(hostname)?.ToString();
        }
        
        #endregion

        #region Private Methods

        private static bool IsOnlinePing(IsOnlineParameter parameters)
        {
            if (string.IsNullOrEmpty(parameters.Host))
            {
                return false;
            }

            // The resolved IP only gates the check. The ping itself is sent to the host name with
            // any embedded port removed.
            string ip = ResolveHostIP(parameters.Host) ?? parameters.Host;

            // Without a connected active network, the ping is not attempted at all.
            if (string.IsNullOrEmpty(ip) || !IsNetworkAvailable)
            {
                return false;
            }

            global::Services.Android.NetworkManagementPing pingManager = new global::Services.Android.NetworkManagementPing(BusinessHelper.TrimPort(parameters.Host));

            var res = pingManager.Ping();
            return res.Success;
        }

        private static bool IsOnlinePortScan(IsOnlineParameter parameters)
        {
            // A port that ExtractPort finds in the host text takes precedence over
            // parameters.Port. The -1 default marks "not found", so any result below 1 falls back
            // to the parameter.
            var port = BusinessHelper.ExtractPort(parameters.Host, -1);

            if (port < 1)
            {
                port = parameters.Port;
            }

            // If neither the host text nor the parameter gives a port of 1 or more, the check
            // fails without scanning anything.
            if (port < 1)
            {
                return false;
            }

            var host = BusinessHelper.TrimPort(parameters.Host);

            try
            {
                return PingManager.IsPortReachable(host, port);
            }
            catch (Exception ex)
            {
                // Errors from resolving or scanning are logged at debug level and treated as
                // "offline".
                Log.LogDebug(ex);
                return false;
            }
        }

        #endregion

        #region PingManager

        public static string HostName
        {
            get
            {
                try
                {
                    // Resolved once and cached. A failure stores string.Empty, which makes the
                    // next read try again.
                    if (String.IsNullOrEmpty(hostName))
                        hostName = Dns.GetHostName();
                }
                catch (Exception ex)
                {
                    Log.LogDebug(ex);
                    hostName = string.Empty;
                }

                return hostName;
            }
        }

        /// <summary>
        /// Get the local IPv4 address
        /// </summary>
        public static string LocalIP
        {
            get
            {
                try
                {
                    // note... we can only use localhost or server name, no ip address
                    var strIPAddress = Dns.GetHostEntry(HostName).AddressList.FirstOrDefault(x => x.AddressFamily.ToString() == "InterNetwork");

                    if (strIPAddress != null)
                    {
                        return strIPAddress.ToString();
                    }
                }
                catch (Exception ex)
                {
                    Log.LogDebug(ex);
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Indicates if the parameter is automatic monitored server
        /// </summary>
        /// <param name="connection">Connection to test</param>
        /// <returns>true if connection can by monitored</returns>
        public static bool CanCheckIsOnline(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            // A connection with pinging disabled is never monitored, whatever the global option
            // says.
            if (connection.PingConnectionMode == PingConnectionMode.Disabled)
            {
                return false;
            }

            // RDP through a gateway and VNC with a pre-connection blob are excluded, and every
            // type listed below is never monitored. Other types, and RDP or VNC without those
            // settings, fall through to the global option. For example, RDPConfigured with an
            // empty GatewayHostname returns CheckForServerAvailability.
            switch (connection.ConnectionType)
            {
                case ConnectionType.RDPConfigured:
                    if (string.IsNullOrEmpty(connection.RDP.GatewayHostname))
                    {
                        break;
                    }

                    return false;

                case ConnectionType.Custom:
                case ConnectionType.Citrix:
                case ConnectionType.VMWareRemoteConsole:
                case ConnectionType.VMWareHorizon:
                case ConnectionType.HyperVServer:
                case ConnectionType.SshShell:
                case ConnectionType.VMWareVSphere:
                case ConnectionType.TeamViewer:
                case ConnectionType.AzureWebSSH:
                case ConnectionType.FolderPerformExternalApp:
                case ConnectionType.AWSManagementConsole:
                case ConnectionType.AmazonLightsailSSH:
                case ConnectionType.AmazonAWSSMSSH:
                case ConnectionType.AmazonAWSSMSRDP:
                case ConnectionType.SerialCommand:
                case ConnectionType.CyberArkPSM:
                case ConnectionType.MeshCentral:
                    return false;

                case ConnectionType.VNC:
                    if (string.IsNullOrEmpty(connection.VNC.PreConnectionBlob))
                    {
                        break;
                    }

                    return false;
            }

            return CheckForServerAvailability;
        }

        /// <summary>
        /// Resolve the ip address for a host name
        /// </summary>
        /// <param name="host">Hostname for which we want the ip address</param>
        /// <param name="showErrorMessage">Indicates if we need to display a error message</param>
        /// <returns>A list of ip</returns>
        public static IPAddress[] GetHostIPAddresses(string host, bool showErrorMessage)
        {
            if (string.IsNullOrEmpty(host))
            {
                // Never returns null: an empty host or a failed lookup both give an empty array.
                // An empty host also shows no error message, even when showErrorMessage is true.
                return Array.Empty<IPAddress>();
            }

            try
            {
                return Dns.GetHostAddresses(host);
            }
            catch (Exception ex)
            {
                Log.LogDebug(ex);

                if (showErrorMessage)
                {
                    UIService.ShowErrorMessage(MsgResources.UnableToResolveHostName + host, false);
                }
                return Array.Empty<IPAddress>();
            }
        }

        public static string GetHostName(string host, bool showErrorMessage)
        {
            try
            {
                // Only IP literals are reverse-resolved to a name; anything else is returned
                // exactly as given.
                if (IPAddress.TryParse(host, out var ipAddress))
                {
                    host = Dns.GetHostEntry(ipAddress.ToString()).HostName;
                }

                return host;
            }
            catch (Exception ex)
            {
                Log.LogSilentError(ex, true);

                // On failure, host still holds the original input, because the assignment above
                // only happens when the lookup succeeds. Silent mode returns that input, while
                // showing the error leads to null.
                if (showErrorMessage)
                {
                    UIService.ShowErrorMessage(MsgResources.UnableToResolveHostName + host, false);
                }
                else
                {
                    return host;
                }
            }

            return null;
        }

        /// <summary>
        /// Get status of the server host in the parameter
        /// </summary>
        /// <param name="connection">Connection to test</param>
        /// <returns>The last know status for this connection</returns>
        public static ConnectionIsAvailable GetIsOnlineResult(Connection connection)
        {
            // Unknown means monitoring is not allowed for this connection, and NotSupported means
            // its type cannot be pinged. Otherwise the result is the last value stored by
            // IsOnline(Connection).
            if (connection == null || !CanCheckIsOnline(connection))
            {
                return ConnectionIsAvailable.Unknown;
            }

            if (!ConnectionTypeManager.SupportPing(connection.ConnectionType, connection.ConnectionSubType))
            {
                return ConnectionIsAvailable.NotSupported;
            }

            lock (status)
            {
                // ReSharper disable once PossibleNullReferenceException
                if (!status.ContainsKey(connection.ID))
                {
                    // A connection that has never been checked is reported the same way as one
                    // whose type cannot be pinged.
                    return ConnectionIsAvailable.NotSupported;
                }

                return (ConnectionIsAvailable)status[connection.ID];
            }
        }
        
        /// <summary>
        /// Test whether the host answers, using the requested method
        /// </summary>
        public static bool IsOnline(IsOnlineParameter parameters)
        {
            switch (parameters.Method)
            {
                // In Auto mode, a port scan is used only for a port of 1 or more. A Method value
                // not matched by any case returns false below.
                case PingConnectionMethod.Auto:
                    // ReSharper disable once ConvertIfStatementToReturnStatement
                    if (parameters.Port <= 0)
                    {
                        return IsOnlinePing(parameters);
                    }

                    return IsOnlinePortScan(parameters);

                case PingConnectionMethod.Ping:
                    return IsOnlinePing(parameters);

                case PingConnectionMethod.PortScan:
                    return IsOnlinePortScan(parameters);
            }

            return false;
        }

        public static string IsOnlineAlternateHostList(Connection connection, IEnumerable<string> alternateHostList, PingConnectionMethod method)
        {
            // Hosts are tried in order after variable formatting, and the first one that answers
            // is returned. The result is null when none answers or the list is empty. One
            // parameter object is shared by every attempt, so Host is replaced and ResolvedHostIP
            // cleared for each host.
            IsOnlineParameter isOnlineParameters = connection.ToIsOnlineParameter();
            isOnlineParameters.Method = method;

            foreach (string alternateHost in alternateHostList)
            {
                string hostNameFormatted = VariableManager.FormatAddhoc(alternateHost, false, connection);
                
                string waitMessage = MsgResources.PingingHostSpace + hostNameFormatted;
                
                if (isOnlineParameters.Method == PingConnectionMethod.PortScan)
                {
                    waitMessage = MsgResources.ScanningPortSpace + hostNameFormatted;
                }

                string returnHostNameFormatted = null;
                
                // The check runs inside the wait-progress callback and passes its answer out
                // through the captured local. That local is read right after ShowWaitProgress, so
                // the callback must have finished by then.
                UIService.ShowWaitProgress(waitMessage, () => 
                {
                    UIService.Sleep(300);

                    isOnlineParameters.Host = hostNameFormatted;
                    isOnlineParameters.ResolvedHostIP = null;

                    if (IsOnline(isOnlineParameters)) 
                    {
                        returnHostNameFormatted = hostNameFormatted;
                    }
                }, null);

                if (!string.IsNullOrEmpty(returnHostNameFormatted))
                {
                    return returnHostNameFormatted;
                }
            }

            return null;
        }

        public static bool IsValidIP(string fromIp)
        {
            try
            {
                return !string.IsNullOrEmpty(IPAddress.Parse(fromIp).ToString());
            }
            catch 
            {
                return false;
            }
        }

        public static IPAddress ResolveWakeOnLANBroadcastIPAddress(Connection connection)
        {
            // These days the broadcast should work at beyond TCP/IP subnet levels...
            // Return the default IPv4 broadcast address at 255.255.255.255

            bool resolved = IPAddress.TryParse(connection.WakeOnLANBroadcastIPAddress, out var broadcastIPAddress);

            // Fallback order: the connection's value as a literal, then as a DNS name, then the
            // global option as a literal, then as a DNS name, and finally the limited broadcast
            // address. An empty value resolves to an empty array without an error message and
            // simply moves on to the next step.
            if (!resolved)
            {
                IPAddress[] ipAddresses = GetHostIPAddresses(connection.WakeOnLANBroadcastIPAddress, true);
                resolved = IPAddress.TryParse(ipAddresses != null && ipAddresses.Any() ? ipAddresses[0].ToString() : string.Empty, out broadcastIPAddress);
            }

            if (!resolved)
            {
                resolved = IPAddress.TryParse(OptionManager.Options.WakeOnLANBroadcastIPAddress, out broadcastIPAddress);
            }

            if (!resolved)
            {
                IPAddress[] ipAddresses = GetHostIPAddresses(OptionManager.Options.WakeOnLANBroadcastIPAddress, true);
                resolved = IPAddress.TryParse(ipAddresses != null && ipAddresses.Any() ? ipAddresses[0].ToString() : string.Empty, out broadcastIPAddress);
            }

            if (!resolved)
            {
                broadcastIPAddress = IPAddress.Parse("255.255.255.255");
            }

            return broadcastIPAddress;
        }

        public static bool WakeUp(Connection connection)
        {
            string macAddress = connection.MetaInformation.MAC;
            if (string.IsNullOrEmpty(macAddress))
            {
                return false;
            }

            // When the MAC cannot be converted to bytes, a format message is shown and no packet
            // is sent.
            if (!MACAddressUtils.TryConvertToByteArray(macAddress, out byte[] macAddressBytes))
            {
                UIService.ShowErrorMessage(string.Format(MsgResources.MACAddressMustContain6BytesSeparatedByColonX, macAddress), false);
                return false;
            }

            IPAddress broadcastIPAddress = ResolveWakeOnLANBroadcastIPAddress(connection);

            // A connection port of 0 or less falls back to the global Wake-on-LAN port.
            var wolPort = connection.WakeOnLANPort > 0 ? connection.WakeOnLANPort : OptionManager.Options.WakeOnLanPort;

            try
            {
                WakeOnLANManager.SendMagicPacket(new WakeOnLANManager.SendMagicPacketParameters() 
                {
                    MacAddress = macAddressBytes, 
                    BroadcastIPAddress = broadcastIPAddress, 
                    Port = wolPort
                });

                // True only means the packet was sent without an exception; it does not confirm
                // that the machine woke up.
                return true;
            }
            catch (Exception ex)
            {
                Log.LogSilentError(ex, true);
                Log.LogDebug("WakeOnLAN failed, macAddress " + macAddress + " may be bad.");
                return false;
            }
        }

        private static ConnectionIsAvailable ExecutePing(IsOnlineParameter parameters, int msTimeout = 500)
        {
            // The port is removed before pinging, and a host that is empty after trimming is
            // reported as NotSupported rather than offline.
            string host = BusinessHelper.TrimPort(parameters.Host);

            if (string.IsNullOrEmpty(host))
            {
                return ConnectionIsAvailable.NotSupported;
            }

            bool pingValue = IsPingReachable(host, msTimeout);

            return (pingValue ? ConnectionIsAvailable.IsAvailable : ConnectionIsAvailable.IsNotAvailable);
        }

        #endregion

    }
}
