// Stand-in for the outside servers the managers call (TeamPass, Password Manager Pro, CyberArk AIM, Hudu, WebDAV, S3): an HTTP listener on 127.0.0.1 at a free port answering JSON, XML or raw bytes.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Xml.Linq;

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

        /// <summary>The status and the body that answer the request: bytes as they are, XML as a document, anything else as JSON.</summary>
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
                var (bytes, type) = body switch
                {
                    byte[] raw => (raw, "application/octet-stream"),
                    XDocument xml => (Encoding.UTF8.GetBytes(xml.ToString()), "application/xml"),
                    _ => (Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body)), "application/json")
                };
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = type;
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }
    }
}
