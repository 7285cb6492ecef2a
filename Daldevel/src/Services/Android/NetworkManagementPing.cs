/*
 * Runs one ping to a host and blocks until it is answered, bridging the event-based BasePing to a
 * synchronous call through a TaskCompletionSource. Ping creates a new completion source and then
 * starts a one-packet ping. The response or error handler completes the source, and Ping returns
 * that result. The start handler stores the resolved address and host name in public properties
 * for callers to read.
 */
using Daldevel.NetworkManagement.PingService;
using Daldevel.RemoteDesktopManager.Managers;
using System.Threading.Tasks;

namespace Services.Android
{
    public class NetworkManagementPing
    {
        private readonly string hostname;
        private BasePing basePing;

        #region Properties
        private TaskCompletionSource<PingManager.PingResult> tcs;
        #endregion

        public NetworkManagementPing(string hostname)
        {
            this.hostname = hostname;
        }

        public string ResolvedHost { get; set; }

        public string ResolvedIP { get; set; }


        public PingManager.PingResult Ping()
        {
            this.tcs = new TaskCompletionSource<PingManager.PingResult>();
            this.ExecutePing();

            // Task.Result blocks the calling thread until OnResponse or OnError sets a result.
            return this.tcs.Task.Result;
        }

        private void BasePing_OnEnd()
        {
            this.basePing.Stop();
        }

        private void BasePing_OnError(int seq_id, string error, bool timeout)
        {
            this.basePing.Stop();
            // TrySetResult is used so that a callback firing after a result is already set does
            // not throw. A failure reports a time of 0 and passes the timeout flag through.
            this.tcs.TrySetResult(new PingManager.PingResult(null, hostname, false, 0, timeout, error));
        }

        private void BasePing_OnResponse(int seq_id, ushort size, string ip, string host, float time, int ttl)
        {
            this.tcs.TrySetResult(new PingManager.PingResult(ip, host, true, time, false, null));
        }

        private void BasePing_OnStart(string ip, string host)
        {
            ResolvedIP = ip;
            ResolvedHost = host;
        }

        private void ExecutePing()
        {
            // Each call builds a new BasePing with its own handlers and replaces the reference to
            // the previous instance.
            this.basePing = BasePing.Factory.Create();

            this.basePing.Address = this.hostname;
            this.basePing.Count = 1;
            this.basePing.PingTimeout = 1000;

            this.basePing.OnResponse += BasePing_OnResponse;
            this.basePing.OnStart += BasePing_OnStart;
            this.basePing.OnError += BasePing_OnError;
            this.basePing.OnEnd += BasePing_OnEnd;

            this.basePing.Start();
        }
    }
}
