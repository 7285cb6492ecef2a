// Stand-in for the product's server that the server client (part 002) calls: an HTTP listener on 127.0.0.1 at a free port, keeping users, sessions, entries and everything else it is sent in memory.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;

namespace Daldevel.Servers
{
    /// <summary>
    /// Answers the routes under /api with the envelope the client reads ({Result, ErrorMessage, Data};
    /// Result 0 success, 1 error, 2 authentication error, 6 not found); the PAM routes answer bare objects.
    /// Every route but sign-in and is-logged needs an open session (an OAuth bearer token in Authorization,
    /// else the tokenId header), else 401. The OpenID Connect endpoints sit outside /api.
    /// </summary>
    public partial class RdmsServer : IDisposable
    {
        /// <summary>
        /// Serves the client's calls from memory. The constructor borrows a free loopback port by
        /// starting and stopping a TcpListener on port 0, then starts an HttpListener on that port.
        /// A background loop then answers requests one at a time until Dispose closes the listener.
        /// Each reply is the Failure override when it is set, or else what Answer routes to; an
        /// exception thrown by a route is stored in the logmessages table and sent back as a 500
        /// with its text. Paths outside /api go to the OpenID Connect handler, whose token endpoint
        /// opens sessions keyed "Bearer " plus the access token, while the /login routes key
        /// sessions by a bare GUID, so the one sessions dictionary checks either an Authorization
        /// or a tokenId header. Named tables are created on first use by Table, and most reads hand
        /// out deep clones of what is stored.
        /// </summary>
        private readonly HttpListener listener = new HttpListener();
        private readonly ConcurrentDictionary<string, Guid> userIDs = new ConcurrentDictionary<string, Guid>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, string> users = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, (bool Administrator, bool CanExport)> rights = new ConcurrentDictionary<string, (bool, bool)>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, string> userSettings = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, string> sessions = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, JsonObject> entries = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, JsonObject> images = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, List<JsonObject>> history = new ConcurrentDictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, JsonObject> checkouts = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, JsonObject> locks = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, JsonObject> accessRequests = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, JsonObject> vaultRequests = new ConcurrentDictionary<string, JsonObject>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, JsonNode>> tables = new ConcurrentDictionary<string, ConcurrentDictionary<string, JsonNode>>();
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

        /// <summary>When set, the one licence the server lists for every user, ending then; else none.</summary>
        public DateTime? SubscriptionExpires { get; set; }

        /// <summary>Adds a user who can sign in, an administrator unless told otherwise; returns the user's ID.</summary>
        public Guid AddUser(string userName, string password, bool administrator = true, bool canExport = true)
        {
            users[userName] = password;
            rights[userName] = (administrator, canExport);
            Guid id = userIDs.GetOrAdd(userName, _ => Guid.NewGuid());
            Table("users")[id.ToString()] = new JsonObject { ["id"] = id.ToString(), ["name"] = userName, ["isAdministrator"] = administrator };
            return id;
        }

        /// <summary>Ends the lifetime of every OAuth access token handed out so far (their refresh tokens stay valid).</summary>
        public void ExpireAccessTokens()
        {
            foreach (var token in sessions.Keys.Where(t => t.StartsWith("Bearer ", StringComparison.Ordinal)))
            {
                sessions.TryRemove(token, out _);
            }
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

                (HttpStatusCode, string, object) answer;
                try
                {
                    answer = Failure is { } failure ? failure : Answer(context.Request);
                }
                catch (Exception ex)
                {
                    Table("logmessages")[Guid.NewGuid().ToString()] = new JsonObject { ["message"] = ex.Message, ["date"] = Now };
                    answer = (HttpStatusCode.InternalServerError, "text/plain", ex.ToString());
                }

                var (status, type, body) = answer;
                byte[] bytes = body as byte[] ?? Encoding.UTF8.GetBytes((string)body ?? string.Empty);
                context.Response.StatusCode = (int)status;
                context.Response.ContentType = type;
                if (status == HttpStatusCode.Found)
                {
                    context.Response.RedirectLocation = (string)body;
                    bytes = Array.Empty<byte>();
                }

                await context.Response.OutputStream.WriteAsync(bytes);
                context.Response.Close();
            }
        }

        private (HttpStatusCode, string, object) Answer(HttpListenerRequest request)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string route = request.HttpMethod + " " + (path.StartsWith("/api", StringComparison.OrdinalIgnoreCase) ? path.Substring(4) : path);
            JsonNode body = null;
            var raw = new MemoryStream();
            if (request.HasEntityBody)
            {
                request.InputStream.CopyTo(raw);
                string text = Encoding.UTF8.GetString(raw.ToArray());
                body = text.Length == 0 || request.ContentType?.StartsWith("application/json") != true ? null : JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true });
            }

            if (!path.StartsWith("/api", StringComparison.OrdinalIgnoreCase))
            {
                return OpenIdConnect(request, path, Encoding.UTF8.GetString(raw.ToArray()));
            }

            if (route == "POST /login/partial" || route == "POST /login")
            {
                return Login(body);
            }

            string token = request.Headers["Authorization"] ?? request.Headers["tokenId"];
            bool signedIn = token != null && sessions.ContainsKey(token);
            if (route == "GET /is-logged")
            {
                return (HttpStatusCode.OK, "text/plain", signedIn ? "true" : "false");
            }

            if (!signedIn)
            {
                return (HttpStatusCode.Unauthorized, "text/plain", string.Empty);
            }

            if (request.Headers["profiler"] == "true")
            {
                Table("profilers")[Guid.NewGuid().ToString()] = $"{Now} {request.HttpMethod} {request.Url.PathAndQuery}";
            }

            string[] segments = route.Split('/');
            string last = segments[^1];
            string user = sessions[token];
            string id = segments.Length > 3 ? segments[3] : last;
            if ((AnswerEntries(request, segments, body, raw.ToArray(), user) ?? AnswerPam(request, segments, body, raw.ToArray(), user) ?? AnswerAdministration(request, segments, body, raw.ToArray(), user)) is { } served)
            {
                return served;
            }

            switch (route)
            {
                case "POST /security/currentuser":
                    var security = $"<CustomSecurity><CanExport>{(rights[user].CanExport ? "true" : "false")}</CanExport><UserSettingsXml>{System.Security.SecurityElement.Escape(userSettings.GetValueOrDefault(user, string.Empty))}</UserSettingsXml></CustomSecurity>";
                    return Envelope(0, new JsonObject { ["ID"] = userIDs[user].ToString(), ["Name"] = user, ["IsAdministrator"] = rights[user].Administrator, ["UserSecurity"] = new JsonObject { ["CustomSecurity"] = security } });
                case "PUT /security/usersettings":
                    userSettings[user] = body?.GetValue<string>() ?? string.Empty;
                    return Envelope(0);
                case "GET /security/licenses":
                    return Envelope(0, SubscriptionExpires is DateTime end ? new JsonArray(new JsonObject { ["ExpirationDate"] = end.ToString("o") }) : new JsonArray());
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
                case "PUT /security/users":
                    return Keep("users", body["userEntity"].AsArray());
                case "PUT /security/roles":
                    return Keep("roles", body["roles"].AsArray());
                case "PUT /security/role/save":
                    return Keep("roles", new JsonArray(body.DeepClone()));
                case "GET /security/users":
                    return Envelope(0, Items("users"));
                case "GET /security/roles":
                    return Envelope(0, Items("roles"));
                case "POST /password-configuration":
                    return Table("passwords").TryAdd((string)body["id"], body) ? Envelope(0, body["id"].DeepClone()) : Envelope(1, null, "The configuration already exists.");
                case "PUT /password-configuration":
                    return Table("passwords").ContainsKey((string)body["id"]) ? Keep("passwords", new JsonArray(body.DeepClone())) : Envelope(6, null, "The configuration does not exist.");
                case "DELETE /password-configuration":
                    return Table("passwords").TryRemove((string)body["id"], out _) ? Envelope(0) : Envelope(6, null, "The configuration does not exist.");
                case "GET /data-source-settings":
                    return Envelope(0, Table("settings").GetValueOrDefault("settings")?.DeepClone());
                case "POST /todo/savetodo":
                    return Keep("todos", new JsonArray(body.DeepClone()));
                case "POST /todo/get-todo-data":
                    var entry = (string)body?["connectionID"];
                    return Envelope(0, new JsonArray(Table("todos").Values.Where(t => entry == null || (string)t["connectionID"] == entry).Select(t => t.DeepClone()).ToArray()));
                case "POST /handbook/pages":
                    return Table("handbook").TryAdd((string)body["id"], body) ? Envelope(0, body.DeepClone()) : Envelope(1, null, "The page already exists.");
                case "PUT /handbook/pages":
                    return Table("handbook").ContainsKey((string)body["id"]) ? Keep("handbook", new JsonArray(body.DeepClone()), body.DeepClone()) : Envelope(6, null, "The page does not exist.");
                case "POST /attachment/save":
                    return Keep("attachments", new JsonArray(body.DeepClone()));
                case "POST /secure-messages":
                    var message = new JsonObject { ["id"] = Guid.NewGuid().ToString(), ["subject"] = body["subject"]?.DeepClone(), ["message"] = body["message"]?.DeepClone(), ["isRead"] = false, ["recipients"] = body["recipients"].DeepClone(), ["attachments"] = body["attachments"]?.DeepClone() };
                    return Keep("messages", new JsonArray(message));
                case "GET /secure-messages":
                    return Envelope(0, new JsonArray(Table("messages").Values.Where(m => ToMe(m, user)).Select(m => m.DeepClone()).ToArray()));
                case "POST /gateway":
                    return Table("gateways").TryAdd((string)body["id"], body) ? Envelope(0) : Envelope(1, null, "The gateway already exists.");
                case "GET /gateway-paged":
                    return Envelope(0, new JsonObject { ["Data"] = Items("gateways"), ["TotalCount"] = Table("gateways").Count });
                case "POST /recordings":
                    return Keep("recordings", new JsonArray(body.DeepClone()));
                case "POST /logentry/add":
                    return Keep("logs", new JsonArray(Set(Set(Set(body, "id", Guid.NewGuid().ToString()), "userName", user), "date", Now)));
                case "POST /log-entries":
                    return Envelope(0, new JsonArray(Table("logs").Values.Where(l => (string)l["connectionID"] == (string)body["connectionID"]).Select(l => l.DeepClone()).ToArray()));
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

            if (segments.Length == 4 && segments[1] == "user" && last == "dashboard-layout")
            {
                string key = segments[2] + "/" + (request.QueryString["vaultId"] ?? (string)body?["vaultId"] ?? Guid.Empty.ToString());
                if (request.HttpMethod == "PUT")
                {
                    Table("dashboards")[key] = body.DeepClone();
                    return Envelope(0);
                }

                return Table("dashboards").TryGetValue(key, out var layout) ? Envelope(0, layout.DeepClone()) : Envelope(6, null, "The user has no layout for the vault.");
            }

            if (segments.Length == 5 && segments[2] == "repositories" && (last == "users" || last == "roles" || last == "applications"))
            {
                if (request.HttpMethod == "PUT")
                {
                    Table("assignments")[id + "/" + last] = body.DeepClone();
                    return Envelope(0, 0);
                }

                return Envelope(0, Table("assignments").GetValueOrDefault(id + "/" + last)?.DeepClone() ?? new JsonArray());
            }

            if (segments.Length == 4 && segments[1] == "attachment" && last == "document")
            {
                if (request.HttpMethod == "POST")
                {
                    return Table("attachments").ContainsKey(segments[2]) ? Keep("documents", new JsonArray(new JsonObject { ["id"] = segments[2], ["bytes"] = Convert.ToBase64String(raw.ToArray()) })) : Envelope(6, null, "The attachment does not exist.");
                }

                return Table("documents").TryGetValue(segments[2], out var document) ? (HttpStatusCode.OK, "application/octet-stream", Convert.FromBase64String((string)document["bytes"])) : (HttpStatusCode.NotFound, "text/plain", string.Empty);
            }

            if (segments.Length >= 3 && segments[1] == "gateway")
            {
                if (!Table("gateways").TryGetValue(segments[2], out var gateway))
                {
                    // The logs are read as plain text, so their refusal is the status alone.
                    return last == "logs" ? Plain(HttpStatusCode.NotFound) : Envelope(6, null, "The gateway does not exist.");
                }

                switch (request.HttpMethod + " " + string.Join('/', segments.Skip(3)))
                {
                    case "GET ":
                        return Envelope(0, gateway.DeepClone());
                    case "PUT ":
                        return Keep("gateways", new JsonArray(body.DeepClone()));
                    case "DELETE ":
                        return Table("gateways").TryRemove(segments[2], out _) ? Envelope(0) : Envelope(6, null, "The gateway does not exist.");
                    case "GET healthz":
                        return Envelope(0, new JsonObject { ["IsHealthy"] = true, ["Name"] = gateway["name"]?.DeepClone() });
                    case "GET sessions":
                        return Envelope(0, new JsonArray(Sessions(segments[2]).Select(t => new JsonObject { ["ConnectionID"] = t["ConnectionID"].DeepClone(), ["UserName"] = t["UserName"].DeepClone() }).ToArray()));
                    case "GET diagnostics/logs":
                        return (HttpStatusCode.OK, "text/plain", string.Concat(Sessions(segments[2]).Select(t => $"token issued to {t["UserName"]} for {t["ConnectionID"]}\n")));
                }
            }

            if (segments.Length == 4 && segments[1] == "recordings" && last == "download")
            {
                return Table("recordings").TryGetValue(segments[2], out var recording)
                    ? (HttpStatusCode.OK, (string)recording["extension"] == "trp" ? "application/daldevel.trp" : "video/webm", Convert.FromBase64String((string)recording["content"]))
                    : (HttpStatusCode.NotFound, "text/plain", string.Empty);
            }

            if (segments.Length == 5 && segments[1] == "handbook" && segments[3] == "pages")
            {
                return Table("handbook").TryGetValue(last, out var page) && (string)page["connectionID"] == segments[2] ? Envelope(0, page.DeepClone()) : Envelope(6, null, "The page does not exist.");
            }

            if (segments.Length == 4 && segments[1] == "secure-messages" && (last == "read" || last == "unread"))
            {
                return Table("messages").TryGetValue(segments[2], out var message) && ToMe(message, user) ? Keep("messages", new JsonArray(Set(message, "isRead", last == "read"))) : Envelope(6, null, "The message does not exist.");
            }

            switch (string.Join('/', segments.Take(Math.Min(3, segments.Length - 1))))
            {
                case "GET /connection/history":
                    var saved = history.GetValueOrDefault(id) ?? new List<JsonObject>();
                    if (segments.Length == 4)
                    {
                        return Envelope(0, new JsonArray(saved.Select(h => new JsonObject { ["ID"] = h["ID"]?.DeepClone(), ["ConnectionID"] = id, ["Name"] = h["Entry"]["name"]?.DeepClone(), ["ModifiedUsername"] = h["ModifiedUsername"]?.DeepClone() }).ToArray()));
                    }

                    var version = saved.FirstOrDefault(h => h["ID"].ToString() == last);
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
                case "GET /handbook":
                    return Envelope(0, new JsonArray(Table("handbook").Values.Where(p => (string)p["connectionID"] == last).Select(p => p.DeepClone()).ToArray()));
                case "DELETE /handbook/pages":
                    return Table("handbook").TryRemove(id, out _) ? Envelope(0) : Envelope(6, null, "The page does not exist.");
                case "GET /attachment":
                    return Envelope(0, new JsonArray(Table("attachments").Values.Where(a => (string)a["connectionID"] == last).Select(a => a.DeepClone()).ToArray()));
                case "GET /attachment/byId":
                    return Table("attachments").TryGetValue(id, out var attachment) ? Envelope(0, attachment.DeepClone()) : Envelope(6, null, "The attachment does not exist.");
                case "DELETE /secure-messages":
                    return Table("messages").TryGetValue(id, out var deleted) && ToMe(deleted, user) && Table("messages").TryRemove(id, out _) ? Envelope(0) : Envelope(6, null, "The message does not exist.");
                case "GET /security/user":
                    return Table("users").TryGetValue(id, out var found) ? Envelope(0, found.DeepClone()) : Envelope(6, null, "The user does not exist.");
                case "GET /security/roles":
                    return Table("roles").TryGetValue(id, out var role) ? Envelope(0, role.DeepClone()) : Envelope(6, null, "The role does not exist.");
                case "DELETE /global/entry":
                    return entries.TryRemove(id, out _) ? Envelope(0) : Envelope(6, null, "The entry does not exist.");
                case "GET /connections/partial":
                    return partials.TryGetValue(id, out var partial) ? Envelope(0, partial.DeepClone()) : Envelope(6, null, "The entry does not exist.");
                case "DELETE /connections/partial":
                    return partials.TryRemove(id, out _) ? Envelope(0) : Envelope(6, null, "The entry does not exist.");
            }

            if (route.StartsWith("DELETE /custom-images/", StringComparison.Ordinal))
            {
                return images.TryRemove(last, out _) ? Envelope(0) : Envelope(6, null, "The image does not exist.");
            }

            return (HttpStatusCode.NotFound, "text/plain", string.Empty);
        }

        private ConcurrentDictionary<string, JsonNode> Table(string name)
        {
            return tables.GetOrAdd(name, _ => new ConcurrentDictionary<string, JsonNode>(StringComparer.OrdinalIgnoreCase));
        }

        /// <summary>Keeps each item of the array under its id in the named table.</summary>
        private (HttpStatusCode, string, object) Keep(string name, JsonArray items, JsonNode data = null)
        {
            foreach (var item in items)
            {
                Table(name)[(string)item["id"]] = item.DeepClone();
            }

            return Envelope(0, data);
        }

        private static (HttpStatusCode, string, object) Raw(JsonNode node)
        {
            return (HttpStatusCode.OK, "application/json", node.ToJsonString());
        }

        private IEnumerable<JsonNode> Sessions(string gatewayID)
        {
            return Table("tokens").Values.Where(t => (string)t["GatewayID"] == gatewayID);
        }

        private bool ToMe(JsonNode message, string user)
        {
            return message["recipients"].AsArray().Any(r => (string)r == userIDs.GetValueOrDefault(user).ToString());
        }

        private static JsonNode Set(JsonNode item, string name, JsonNode value)
        {
            item = item.DeepClone();
            item[name] = value;
            return item;
        }

        private JsonArray Items(string name)
        {
            return new JsonArray(Table(name).Values.Select(i => i.DeepClone()).ToArray());
        }

        /// <summary>Keeps a pending request made by the user, with a new ID when it has none.</summary>
        private static (HttpStatusCode, string, object) Request(ConcurrentDictionary<string, JsonObject> requests, JsonObject asked, string requester, string user)
        {
            asked["id"] ??= Guid.NewGuid().ToString();
            asked["status"] ??= 3;
            asked[requester] = user;
            requests[(string)asked["id"]] = asked;
            return Envelope(0, asked["id"].DeepClone());
        }

        /// <summary>Approves (1) or denies (2) a pending request, recording who decided and why.</summary>
        private static (HttpStatusCode, string, object) Decide(ConcurrentDictionary<string, JsonObject> requests, string id, int status, string decider, string user, JsonNode message)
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
        private (HttpStatusCode, string, object) SaveEntry(JsonObject entry, string user)
        {
            string id = (string)entry["id"];
            if (entries.TryGetValue(id, out var former))
            {
                var versions = history.GetOrAdd(id, _ => new List<JsonObject>());
                lock (versions)
                {
                    versions.Add(new JsonObject { ["ID"] = versions.Count + 1, ["ModifiedUsername"] = user, ["ModifiedDate"] = DateTime.UtcNow, ["Entry"] = former.DeepClone() });
                }
            }

            entries[id] = entry;
            return Envelope(0);
        }

        /// <summary>Gives a user a check-out or an edit lock of an entry, unless another user holds it.</summary>
        private (HttpStatusCode, string, object) Hold(ConcurrentDictionary<string, JsonObject> holds, string id, string user, string comment)
        {
            if (!entries.ContainsKey(id))
            {
                return Envelope(6, null, "The entry does not exist.");
            }

            var hold = holds.GetOrAdd(id, _ => new JsonObject { ["ConnectionID"] = id, ["UserName"] = user, ["Comment"] = comment });
            return (string)hold["UserName"] == user ? Envelope(0) : Envelope(1, null, $"The entry is held by {hold["UserName"]}.");
        }

        /// <summary>Ends a user's own check-out or edit lock.</summary>
        private (HttpStatusCode, string, object) Release(ConcurrentDictionary<string, JsonObject> holds, string id, string user)
        {
            if (!holds.TryGetValue(id, out var hold))
            {
                return Envelope(6, null, "The entry is not held.");
            }

            return (string)hold["UserName"] == user && holds.TryRemove(id, out _) ? Envelope(0) : Envelope(1, null, $"The entry is held by {hold["UserName"]}.");
        }

        /// <summary>
        /// The OpenID Connect side: discovery, the device flow (the user signs in with a form POST to the
        /// verification page), the token endpoint (device code and rotating refresh tokens) and end-session.
        /// </summary>
        private (HttpStatusCode, string, object) OpenIdConnect(HttpListenerRequest request, string path, string text)
        {
            string root = Address.TrimEnd('/');
            var form = System.Web.HttpUtility.ParseQueryString(text);
            var oauth = Table("oauth");
            switch (request.HttpMethod + " " + path)
            {
                case "GET /.well-known/openid-configuration":
                    return Raw(new JsonObject { ["issuer"] = root, ["jwks_uri"] = root + "/.well-known/jwks", ["device_authorization_endpoint"] = root + "/connect/device", ["token_endpoint"] = root + "/connect/token", ["end_session_endpoint"] = root + "/connect/logout" });
                case "GET /.well-known/jwks":
                    // The key set is always empty, and the id_token issued below is a random hex
                    // string rather than the signed JWT that OpenID Connect requires, so a client
                    // here cannot check an ID token's signature.
                    return Raw(new JsonObject { ["keys"] = new JsonArray() });
                case "POST /connect/device":
                    string device = Guid.NewGuid().ToString("N"), userCode = Guid.NewGuid().ToString("N").Substring(0, 8);
                    oauth["device:" + device] = new JsonObject { ["userCode"] = userCode };
                    // The device code stays valid until it is exchanged, although 300 seconds are
                    // advertised; a server following the device flow standard would answer
                    // expired_token once that time has passed.
                    return Raw(new JsonObject { ["device_code"] = device, ["user_code"] = userCode, ["verification_uri"] = root + "/connect/verify", ["verification_uri_complete"] = root + "/connect/verify?user_code=" + userCode, ["expires_in"] = 300, ["interval"] = 1 });
                case "POST /connect/verify":
                    var pending = oauth.FirstOrDefault(d => d.Key.StartsWith("device:") && (string)d.Value["userCode"] == request.QueryString["user_code"]).Value;
                    if (pending == null || form["userName"] == null || !users.TryGetValue(form["userName"], out string password) || password != form["password"])
                    {
                        return (HttpStatusCode.Unauthorized, "text/plain", "The sign-in failed.");
                    }

                    pending["user"] = form["userName"];
                    return (HttpStatusCode.OK, "text/plain", "Signed in; return to the application.");
                case "POST /connect/token":
                    string grant = form["grant_type"] == "refresh_token" ? "refresh:" + form["refresh_token"] : "device:" + form["device_code"];
                    if (!oauth.TryGetValue(grant, out var granted))
                    {
                        return (HttpStatusCode.BadRequest, "application/json", new JsonObject { ["error"] = "invalid_grant" }.ToJsonString());
                    }

                    if (granted["user"] == null)
                    {
                        return (HttpStatusCode.BadRequest, "application/json", new JsonObject { ["error"] = "authorization_pending" }.ToJsonString());
                    }

                    oauth.TryRemove(grant, out _);
                    string access = Guid.NewGuid().ToString("N"), refresh = Guid.NewGuid().ToString("N"), identity = Guid.NewGuid().ToString("N");
                    sessions["Bearer " + access] = (string)granted["user"];
                    oauth["refresh:" + refresh] = new JsonObject { ["user"] = (string)granted["user"], ["identity"] = identity, ["access"] = access };
                    // The access token does not lapse after the 3600 seconds announced here; it
                    // stays valid until ExpireAccessTokens or end-session removes its session.
                    return Raw(new JsonObject { ["access_token"] = access, ["refresh_token"] = refresh, ["id_token"] = identity, ["token_type"] = "Bearer", ["expires_in"] = 3600 });
                case "GET /connect/logout":
                    var ended = oauth.Where(r => (string)r.Value["identity"] == request.QueryString["id_token_hint"]).ToArray();
                    foreach (var (key, value) in ended)
                    {
                        oauth.TryRemove(key, out _);
                        sessions.TryRemove("Bearer " + value["access"], out _);
                    }

                    return ended.Length == 0 ? (HttpStatusCode.BadRequest, "text/plain", "Unknown session.") : (HttpStatusCode.Found, "text/plain", request.QueryString["post_logout_redirect_uri"] ?? root);
            }

            return (HttpStatusCode.NotFound, "text/plain", string.Empty);
        }

        /// <summary>Opens a session for a known user with the right password (in LoginParameters); anything else is an authentication error.</summary>
        private (HttpStatusCode, string, object) Login(JsonNode body)
        {
            string userName = (string)body?["userName"];
            string password = (string)body?["LoginParameters"]?["Password"];
            bool succeeded = userName != null && users.TryGetValue(userName, out string expected) && expected == password;
            Table("loginattempts")[Guid.NewGuid().ToString()] = new JsonObject { ["userName"] = userName, ["succeeded"] = succeeded, ["date"] = Now };
            if (!succeeded)
            {
                return Envelope(2, null, "The user name or the password is not valid.");
            }

            string token = Guid.NewGuid().ToString();
            sessions[token] = userName;
            return Envelope(0, new JsonObject { ["TokenId"] = token, ["UserName"] = userName });
        }

        private static (HttpStatusCode, string, object) Envelope(int result, JsonNode data = null, string errorMessage = null)
        {
            var envelope = new JsonObject { ["Result"] = result, ["ErrorMessage"] = errorMessage, ["Data"] = data };
            return (HttpStatusCode.OK, "application/json", envelope.ToJsonString());
        }
    }
}
