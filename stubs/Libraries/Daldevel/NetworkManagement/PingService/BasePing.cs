// Stand-in for the maker's Daldevel.NetworkManagement library: ICMP echo through System.Net.NetworkInformation.Ping, reported by events.
using System.Net;
using System.Net.NetworkInformation;

namespace Daldevel.NetworkManagement.PingService
{
    /// <summary>
    /// Start resolves Address, raises OnStart, then sends Count echoes on a background task:
    /// each answer raises OnResponse, each failure OnError, and OnEnd closes the run.
    /// </summary>
    public class BasePing
    {
        private volatile bool stopped;

        public static PingFactory Factory { get; } = new PingFactory();

        public string Address { get; set; }

        public int Count { get; set; } = 4;

        public int PayloadSize { get; set; } = 32;

        public int PingTimeout { get; set; } = 1000;

        public event PingEndHandler OnEnd;

        public event PingErrorHandler OnError;

        public event PingResponseHandler OnResponse;

        public event PingStartHandler OnStart;

        public void Start()
        {
            stopped = false;
            Task.Run(Run);
        }

        /// <summary>
        /// No further echo is sent after the one in flight.
        /// </summary>
        public void Stop()
        {
            stopped = true;
        }

        private void Run()
        {
            IPAddress ip;
            try
            {
                ip = IPAddress.TryParse(Address, out var parsed) ? parsed : Dns.GetHostAddresses(Address).First();
            }
            catch (Exception e)
            {
                OnError?.Invoke(0, e.Message, false);
                OnEnd?.Invoke();
                return;
            }

            OnStart?.Invoke(ip.ToString(), Address);
            using (var ping = new Ping())
            {
                for (int seq = 1; seq <= Count && !stopped; seq++)
                {
                    try
                    {
                        var reply = ping.Send(ip, PingTimeout, new byte[PayloadSize]);
                        if (reply.Status == IPStatus.Success)
                        {
                            OnResponse?.Invoke(seq, (ushort)reply.Buffer.Length, ip.ToString(), Address, reply.RoundtripTime, reply.Options?.Ttl ?? 0);
                        }
                        else
                        {
                            OnError?.Invoke(seq, reply.Status.ToString(), reply.Status == IPStatus.TimedOut);
                        }
                    }
                    catch (PingException e)
                    {
                        OnError?.Invoke(seq, e.InnerException?.Message ?? e.Message, false);
                    }
                }
            }

            OnEnd?.Invoke();
        }

        public class PingFactory
        {
            public BasePing Create() => new BasePing();
        }
    }
}
