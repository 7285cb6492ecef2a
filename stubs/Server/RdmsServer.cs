// Stand-in for the product's server that the server client (part 002) calls: an HTTP listener on 127.0.0.1 at a free port, keeping users, sessions, entries and images in memory.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

namespace Daldevel.Servers
{
    /// <summary>
    /// Answers the routes under /api with the envelope the client reads ({Result, ErrorMessage, Data};
    /// Result 0 success, 1 error, 2 authentication error, 6 not found). Every route but sign-in and
    /// is-logged needs the tokenId header of an open session, else 401.
    /// </summary>
    public class RdmsServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, string> users = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, string> sessions = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, JsonObject> entries = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, JsonObject> images = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);

        public RdmsServer()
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

        /// <summary>The server address, the setting a data source is pointed at (the API is under /api).</summary>
        public string Address { get; }

        /// <summary>When set, every request gets this status, content type and body, as a failing server or a page in front of it.</summary>
        public (HttpStatusCode Status, string ContentType, string Body)? Failure { get; set; }

        /// <summary>The user names of the open sessions.</summary>
        public ICollection<string> SignedIn => sessions.Values;

        public void AddUser(string userName, string password)
        {
            users[userName] = password;
        }

        public void Dispose()
        {
            listener.Close();
        }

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

                var (status, type, body) = Failure ?? Answer(context.Request);
                byte[] bytes = Encoding.UTF8.GetBytes(body ?? string.Empty);
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = type;
                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        private (HttpStatusCode, string, string) Answer(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string route = request.HttpMethod + " " + (path.StartsWith("/api", StringComparison.OrdinalIgnoreCase) ? path.Substring(4) : path);
            JsonNode body = null;
            if (request.HasEntityBody)
            {
                using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
                string text = reader.ReadToEnd();
                body = text.Length == 0 ? null : JsonNode.Parse(text);
            }

            if (route == "POST /login/partial" || route == "POST /login")
            {
                return Login(body);
            }

            string token = request.Headers["tokenId"];
            bool signedIn = token != null && sessions.ContainsKey(token);
            if (route == "GET /is-logged")
            {
                return (HttpStatusCode.OK, "text/plain", signedIn ? "true" : "false");
            }

            if (!signedIn)
            {
                return (HttpStatusCode.Unauthorized, "text/plain", string.Empty);
            }

            string[] segments = route.Split('/');
            string last = segments[^1];
            switch (route)
            {
                case "GET /logout":
                    sessions.TryRemove(token, out _);
                    return Envelope(0);
                case "PUT /connection/save":
                    entries[(string)body["id"]] = body.AsObject();
                    return Envelope(0);
                case "POST /connection/multivault":
                    var vaults = body["repositoryIDs"]?.AsArray().Select(v => (string)v).ToArray() ?? Array.Empty<string>();
                    return Envelope(0, new JsonArray(entries.Values.Where(e => vaults.Contains((string)e["repositoryID"] ?? Guid.Empty.ToString(), StringComparer.OrdinalIgnoreCase)).Select(e => e.DeepClone()).ToArray()));
                case "GET /custom-images/all":
                    return Envelope(0, new JsonArray(images.Values.Select(i => i.DeepClone()).ToArray()));
                case "POST /custom-images":
                case "PUT /custom-images":
                    images[(string)body["id"]] = body.AsObject();
                    return Envelope(0, body.DeepClone());
            }

            if (route.StartsWith("GET /connections/", StringComparison.Ordinal) && segments.Length == 3)
            {
                return entries.TryGetValue(last, out var entry) ? Envelope(0, entry.DeepClone()) : Envelope(6, null, "The entry does not exist.");
            }

            if (route.StartsWith("DELETE /connection/delete/", StringComparison.Ordinal))
            {
                return entries.TryRemove(last, out _) ? Envelope(0) : Envelope(6, null, "The entry does not exist.");
            }

            if (route.StartsWith("DELETE /custom-images/", StringComparison.Ordinal))
            {
                return images.TryRemove(last, out _) ? Envelope(0) : Envelope(6, null, "The image does not exist.");
            }

            return (HttpStatusCode.NotFound, "text/plain", string.Empty);
        }

        /// <summary>Opens a session for a known user with the right password (in LoginParameters); anything else is an authentication error.</summary>
        private (HttpStatusCode, string, string) Login(JsonNode body)
        {
            string userName = (string)body?["userName"];
            string password = (string)body?["LoginParameters"]?["Password"];
            if (userName == null || !users.TryGetValue(userName, out string expected) || expected != password)
            {
                return Envelope(2, null, "The user name or the password is not valid.");
            }

            string token = Guid.NewGuid().ToString();
            sessions[token] = userName;
            return Envelope(0, new JsonObject { ["TokenId"] = token, ["UserName"] = userName });
        }

        private static (HttpStatusCode, string, string) Envelope(int result, JsonNode data = null, string errorMessage = null)
        {
            var envelope = new JsonObject { ["Result"] = result, ["ErrorMessage"] = errorMessage, ["Data"] = data };
            return (HttpStatusCode.OK, "application/json", envelope.ToJsonString());
        }
    }
}
