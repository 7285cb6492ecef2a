/*
 * Gives the machine's public IPv4 address, fetched over HTTP and cached, and tells whether a
 * hostname or IP literal refers to this machine. The static constructor starts a one-second timer.
 * After 3600 ticks the timer clears the cache, so the next GetPublicIPAddress call downloads the
 * address again.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Timers;

namespace Daldevel.Utils
{
    public static class NetworkUtils
    {
        static NetworkUtils()
        {
            System.Timers.Timer publicIPTimer = new System.Timers.Timer();
            publicIPTimer.Interval = 1000;
            publicIPTimer.Elapsed += new ElapsedEventHandler(PublicIPTimerTick);
            publicIPTimer.Start();
        }

        private static string publicIP;
        /// <summary>
        /// Counts timer ticks since the last cache reset.
        /// </summary>
        private static int publicIPTimerCount { get; set; }

        public static string GetPublicIPAddress()
        {
            // A cached empty string also counts as a value, so after a failure no new request is
            // made until the timer clears the cache.
            if (publicIP != null)
            {
                return publicIP;
            }

            try
            {
                System.Net.WebClient webClient = new System.Net.WebClient(); 
                string ip = webClient.DownloadString("http://publicip.example/GetPublicIp.ashx");
                // Keeps only the first dotted-quad in the response. When there is none, indexing
                // [0] throws and the catch returns an empty string.
                ip = new Regex(@"\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}").Matches(ip)[0].ToString();

                publicIP = ip;
                return ip;
            }
            catch (Exception)
            {
                publicIP = string.Empty;
                return string.Empty;
            }
        }

        public static bool IsCurrentMachine(string hostname)
        {
            if (string.IsNullOrEmpty(hostname))
            {
                return false;
            }

            try
            {                
                // IP literals are checked against loopback and every unicast address on every
                // interface. Other strings are compared by name, ignoring case, against
                // "localhost" and the machine name.
                if (IPAddress.TryParse(hostname, out IPAddress ipAddress))
                {
                    if (IPAddress.IsLoopback(ipAddress))
                    {
                        return true;
                    }

                    foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces()) 
                    {
                        IPInterfaceProperties ipProperties = ni.GetIPProperties();
                        if (ipProperties != null)
                        {
                            foreach (UnicastIPAddressInformation ip in ipProperties.UnicastAddresses)
                            {
                                if (ipAddress.Equals(ip.Address))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (string.Compare("localhost", hostname, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                    else if (string.Compare(Environment.MachineName, hostname, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return true;
                    }
                }
            }
            catch { }

            return false;
        }

        private static void PublicIPTimerTick(object sender, EventArgs e)
        {
            publicIPTimerCount++;

            // At one tick per second, 3600 ticks is about an hour before the cached address is
            // dropped.
            if (publicIPTimerCount < 3600)
            {
                return;
            }

            publicIPTimerCount = 0;
            publicIP = null;
        }
    }
}
