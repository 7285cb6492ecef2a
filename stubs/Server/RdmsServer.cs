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
        private readonly ConcurrentDictionary<string, List<JsonObject>> history = new ConcurrentDictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, JsonObject> checkouts = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, JsonObject> locks = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, JsonObject> accessRequests = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, JsonObject> vaultRequests = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, JsonObject> partials = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);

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

                (HttpStatusCode, string, string) answer;
                try
                {
                    answer = Failure ?? Answer(context.Request);
                }
                catch (Exception ex)
                {
                    answer = (HttpStatusCode.InternalServerError, "text/plain", ex.ToString());
                }

                var (status, type, body) = answer;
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
                body = text.Length == 0 ? null : JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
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
            string user = sessions[token];
            string id = segments.Length > 3 ? segments[3] : last;
            switch (route)
            {
                case "GET /logout":
                    sessions.TryRemove(token, out _);
                    return Envelope(0);
                case "PUT /connection/save":
                    SaveEntry(body.AsObject(), user);
                    return Envelope(0);
                case "POST /global/entry":
                    return entries.ContainsKey((string)body["id"]) ? Envelope(1, null, "The entry already exists.") : SaveEntry(body.AsObject(), user);
                case "PUT /global/entry":
                    return entries.ContainsKey((string)body["id"]) ? SaveEntry(body.AsObject(), user) : Envelope(6, null, "The entry does not exist.");
                case "POST /connection/checkout":
                    return Hold(checkouts, (string)body["connectionID"], user, (string)body["comment"]);
                case "PUT /accessrequest/save":
                    return Request(accessRequests, body.AsObject(), "RequestedLoggedUserName", user);
                case "PUT /accessrequest/approve":
                    return Decide(accessRequests, (string)body["id"], 1, "AuthorizedLoggedUserName", user, body["authorizationMessage"]);
                case "PUT /accessrequest/deny":
                    return Decide(accessRequests, (string)body["id"], 2, "AuthorizedLoggedUserName", user, body["authorizationMessage"]);
                case "GET /accessrequest/all":
                    return Envelope(0, new JsonArray(accessRequests.Values.Select(r => r.DeepClone()).ToArray()));
                case "POST /repository-access-request":
                    return Request(vaultRequests, body.AsObject(), "RequestedUserName", user);
                case "PUT /repository-access-request":
                    return vaultRequests.ContainsKey((string)body["id"]) ? Request(vaultRequests, body.AsObject(), "RequestedUserName", user) : Envelope(6, null, "The request does not exist.");
                case "GET /repository-access-request":
                    var status = request.QueryString["status"];
                    return Envelope(0, new JsonArray(vaultRequests.Values.Where(r => status == null || ((int)r["status"]).ToString() == status || (status == "Pending" && (int)r["status"] == 3)).Select(r => r.DeepClone()).ToArray()));
                case "PUT /connections/partial/save":
                    partials[(string)body["id"]] = body.AsObject();
                    return Envelope(0, body.DeepClone());
                case "GET /connection/states":
                    var vault = request.QueryString["repositoryId"];
                    return Envelope(0, new JsonArray(entries.Values.Where(e => string.Equals((string)e["repositoryID"] ?? Guid.Empty.ToString(), vault, StringComparison.OrdinalIgnoreCase))
                        .Select(e => (string)e["id"]).Where(e => checkouts.ContainsKey(e) || locks.ContainsKey(e))
                        .Select(e => new JsonObject { ["ConnectionID"] = e, ["CheckOutUserName"] = (string)checkouts.GetValueOrDefault(e)?["UserName"], ["LockUserName"] = (string)locks.GetValueOrDefault(e)?["UserName"] }).ToArray()));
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

            switch (string.Join('/', segments.Take(Math.Min(3, segments.Length - 1))))
            {
                case "GET /connection/history":
                    var saved = history.GetValueOrDefault(id) ?? new List<JsonObject>();
                    if (segments.Length == 4)
                    {
                        return Envelope(0, new JsonArray(saved.Select(h => new JsonObject { ["ID"] = h["ID"]?.DeepClone(), ["ConnectionID"] = id, ["Name"] = h["Entry"]["name"]?.DeepClone(), ["ModifiedUsername"] = h["ModifiedUsername"]?.DeepClone() }).ToArray()));
                    }

                    var version = saved.FirstOrDefault(h => (string)h["ID"].ToString() == last);
                    return version == null ? Envelope(6, null, "The version does not exist.") : Envelope(0, version["Entry"].DeepClone());
                case "GET /connection/getcheckout":
                    return checkouts.TryGetValue(id, out var checkout) ? Envelope(0, checkout.DeepClone()) : Envelope(6, null, "The entry is not checked out.");
                case "PUT /connection/checkin":
                    return Release(checkouts, id, user);
                case "POST /connection/lockedit":
                    return Hold(locks, id, user, null);
                case "GET /connection/getlockedit":
                    return locks.TryGetValue(id, out var held) ? Envelope(0, held.DeepClone()) : Envelope(6, null, "The entry is not locked.");
                case "PUT /connection/releaselockedit":
                    return Release(locks, id, user);
                case "GET /accessrequest":
                    return accessRequests.TryGetValue(id, out var asked) ? Envelope(0, asked.DeepClone()) : Envelope(6, null, "The request does not exist.");
                case "GET /repository-access-request":
                    return vaultRequests.TryGetValue(id, out var vaultAsked) ? Envelope(0, vaultAsked.DeepClone()) : Envelope(6, null, "The request does not exist.");
                case "PATCH /repository-access-request":
                    var patch = body.AsObject();
                    return vaultRequests.TryGetValue(id, out var patched) && patch["status"] is JsonNode decision
                        ? Decide(vaultRequests, id, (int)decision, "AuthorizedUserName", (string)patch["AuthorizedUserName"], null)
                        : Envelope(6, null, "The request does not exist.");
                case "DELETE /global/entry":
                    return entries.TryRemove(id, out _) ? Envelope(0) : Envelope(6, null, "The entry does not exist.");
                case "GET /connections/partial":
                    return partials.TryGetValue(id, out var partial) ? Envelope(0, partial.DeepClone()) : Envelope(6, null, "The entry does not exist.");
                case "DELETE /connections/partial":
                    return partials.TryRemove(id, out _) ? Envelope(0) : Envelope(6, null, "The entry does not exist.");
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

        /// <summary>Keeps a pending request made by the user, with a new ID when it has none.</summary>
        private static (HttpStatusCode, string, string) Request(ConcurrentDictionary<string, JsonObject> requests, JsonObject asked, string requester, string user)
        {
            asked["id"] ??= Guid.NewGuid().ToString();
            asked["status"] ??= 3;
            asked[requester] = user;
            requests[(string)asked["id"]] = asked;
            return Envelope(0, asked["id"].DeepClone());
        }

        /// <summary>Approves (1) or denies (2) a pending request, recording who decided and why.</summary>
        private static (HttpStatusCode, string, string) Decide(ConcurrentDictionary<string, JsonObject> requests, string id, int status, string decider, string user, JsonNode message)
        {
            if (id == null || !requests.TryGetValue(id, out var asked))
            {
                return Envelope(6, null, "The request does not exist.");
            }

            if ((int)asked["status"] != 3)
            {
                return Envelope(1, null, "The request was already decided.");
            }

            asked["status"] = status;
            asked[decider] = user;
            asked["authorizationMessage"] = message?.DeepClone();
            return Envelope(0);
        }

        /// <summary>Keeps an entry; the version it replaces goes to the entry's history.</summary>
        private (HttpStatusCode, string, string) SaveEntry(JsonObject entry, string user)
        {
            string id = (string)entry["id"];
            if (entries.TryGetValue(id, out var former))
            {
                var versions = history.GetOrAdd(id, _ => new List<JsonObject>());
                lock (versions)
                {
                    versions.Add(new JsonObject { ["ID"] = versions.Count + 1, ["ModifiedUsername"] = user, ["Entry"] = former.DeepClone() });
                }
            }

            entries[id] = entry;
            return Envelope(0);
        }

        /// <summary>Gives a user a check-out or an edit lock of an entry, unless another user holds it.</summary>
        private (HttpStatusCode, string, string) Hold(ConcurrentDictionary<string, JsonObject> holds, string id, string user, string comment)
        {
            if (!entries.ContainsKey(id))
            {
                return Envelope(6, null, "The entry does not exist.");
            }

            var hold = holds.GetOrAdd(id, _ => new JsonObject { ["ConnectionID"] = id, ["UserName"] = user, ["Comment"] = comment });
            return (string)hold["UserName"] == user ? Envelope(0) : Envelope(1, null, $"The entry is held by {hold["UserName"]}.");
        }

        /// <summary>Ends a user's own check-out or edit lock.</summary>
        private (HttpStatusCode, string, string) Release(ConcurrentDictionary<string, JsonObject> holds, string id, string user)
        {
            if (!holds.TryGetValue(id, out var hold))
            {
                return Envelope(6, null, "The entry is not held.");
            }

            return (string)hold["UserName"] == user && holds.TryRemove(id, out _) ? Envelope(0) : Envelope(1, null, $"The entry is held by {hold["UserName"]}.");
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
