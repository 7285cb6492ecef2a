// Stand-in for the outside password servers the managers call (TeamPass, Password Manager Pro, CyberArk AIM, Hudu): an HTTP listener on 127.0.0.1 at a free port answering JSON.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace Daldevel.Servers
{
    public abstract class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        protected StandInServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Address = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Address);
            listener.Start();
            _ = Task.Run(Serve);
        }

        /// <summary>The base address, the setting the manager is pointed at.</summary>
        public string Address { get; }

        /// <summary>When set, every request gets this status with an empty JSON body, as a failing server.</summary>
        public HttpStatusCode? Failure { get; set; }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>The status and the body (serialised to JSON) that answer the request.</summary>
        protected abstract (HttpStatusCode Status, object Body) Answer(HttpListenerRequest request);

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException)
                {
                    return;
                }

                var (status, body) = Failure is HttpStatusCode failure ? (failure, new { }) : Answer(context.Request);
                byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body));
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = "application/json";
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }
    }
}
