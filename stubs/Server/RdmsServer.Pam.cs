// Part of the stand-in for the product's server (see RdmsServer.cs): the routes of privileged access (PAM), gateways and recordings.
using System.Net;
using System.Security.Cryptography;
using System.Text.Json.Nodes;

namespace Daldevel.Servers
{
    public partial class RdmsServer
    {
        // The statuses of a PAM checkout (2 is checked in), as the client filters them ("status=1,4" is active and pending).
        private const int Active = 1, Cancelled = 3, Pending = 4;

        /// <summary>Answers the routes of privileged access (PAM), gateways and recordings; null for any other route.</summary>
        private (HttpStatusCode, string, object)? AnswerPam(HttpListenerRequest request, string[] segments, JsonNode body, byte[] raw, string user)
        {
            string route = string.Join('/', segments.Skip(1).Select(s => Guid.TryParse(s, out _) ? "{id}" : s));
            string id = segments.Skip(2).FirstOrDefault(s => Guid.TryParse(s, out _));
            string userID = userIDs.GetValueOrDefault(user).ToString();
            switch (segments[0] + route)
            {
                case "GET connection/{id}/next-action":
                    return Table("pamcredentials").ContainsKey(id) ? Envelope(0, NextAction(id, userID)) : Envelope(6, null, "The privileged account does not exist.");
                case "GET connection/{id}/gateway":
                    return ConnectionGateway(id) is { } used ? Envelope(0, Table("gateways")[used].DeepClone()) : Envelope(6, null, "The entry has no gateway.");
                case "GET connection/{id}/gateway-token":
                    return ConnectionGateway(id) is { } gateway ? IssueToken(id, gateway, user) : Envelope(6, null, "The entry has no gateway.");
                case "GET connection/{id}/{id}/gateway-token":
                    return Table("gateways").ContainsKey(segments[3]) ? IssueToken(id, segments[3], user) : Envelope(6, null, "The gateway does not exist.");
                case "GET connection/{id}/recording-token":
                    var session = Table("tokens").GetValueOrDefault(Guid.Parse(request.QueryString["sessionId"] ?? Guid.Empty.ToString()).ToString("N"));
                    if (session == null || (string)session["ConnectionID"] != id || (string)session["UserName"] != user)
                    {
                        return Envelope(3, null, "The session is not yours on this entry.");
                    }

                    var recording = new JsonObject { ["id"] = Guid.NewGuid().ToString("N"), ["SessionID"] = session["id"].DeepClone() };
                    return Keep("recordingtokens", new JsonArray(recording.DeepClone()), new JsonObject { ["Token"] = recording["id"].DeepClone() });
                case "GET gateway/{id}/netscan-token":
                    if (!Table("gateways").ContainsKey(id))
                    {
                        return Envelope(6, null, "The gateway does not exist.");
                    }

                    var scan = new JsonObject { ["id"] = Guid.NewGuid().ToString("N"), ["GatewayID"] = id, ["UserName"] = user };
                    return Keep("scantokens", new JsonArray(scan.DeepClone()), new JsonObject { ["Token"] = scan["id"].DeepClone() });
                case "GET recordings":
                    return Envelope(0, new JsonArray(Table("recordings").Values.Select(r => new JsonObject { ["ID"] = r["id"].DeepClone(), ["ConnectionID"] = r["connectionID"].DeepClone(), ["Extension"] = r["extension"]?.DeepClone() }).ToArray()));
                case "GET recordings/{id}":
                    return Table("recordings").ContainsKey(id) ? Envelope(0, new JsonObject { ["Url"] = $"{Address}api/recordings/{id}/download" }) : Envelope(6, null, "The recording does not exist.");
            }

            if (segments[1] != "pam")
            {
                return null;
            }

            var answer = Pam(request, route.Substring(4), id, body, user, userID);
            if (request.HttpMethod != "GET" && answer.Item1 < HttpStatusCode.BadRequest)
            {
                Keep("pamlogs", new JsonArray(new JsonObject { ["id"] = Guid.NewGuid().ToString(), ["Date"] = DateTime.UtcNow.ToString("o"), ["UserName"] = user, ["Action"] = request.HttpMethod + " " + route, ["ObjectID"] = id }));
            }

            return answer;
        }

        /// <summary>The privileged-access routes, answered with the bare objects (no envelope) and HTTP statuses for failures.</summary>
        private (HttpStatusCode, string, object) Pam(HttpListenerRequest request, string route, string id, JsonNode body, string user, string userID)
        {
            var credentials = Table("pamcredentials");
            var checkouts = Table("pamcheckouts");
            var credential = id == null ? null : credentials.GetValueOrDefault(id);
            string query(string name) => request.QueryString[name];
            switch (request.HttpMethod + " " + route)
            {
                case "POST checkout-policies":
                case "GET checkout-policies":
                case "GET checkout-policies/{id}":
                case "PUT checkout-policies/{id}":
                case "DELETE checkout-policies/{id}":
                    return Record("pampolicies", request.HttpMethod, id, body, false);
                case "POST providers":
                case "GET providers":
                case "GET providers/{id}":
                case "PUT providers/{id}":
                case "DELETE providers/{id}":
                    return Record("pamproviders", request.HttpMethod, id, body, false);
                case "POST folders":
                case "GET folders/{id}":
                case "PUT folders/{id}":
                case "DELETE folders/{id}":
                    return Record("pamfolders", request.HttpMethod, id, body, false);
                case "POST credentials":
                case "GET credentials/{id}":
                case "PUT credentials/{id}":
                case "DELETE credentials/{id}":
                    return Record("pamcredentials", request.HttpMethod, id, body, true);
                case "GET folders":
                    string parent = query("folderID");
                    return Raw(Where("pamfolders", f => parent == null || (string)f["folderID"] == (parent == "NULL" ? null : parent)));
                case "GET folders/team-folders":
                    var roots = Where("pamfolders", f => f["folderID"] == null);
                    return Raw(new JsonObject { ["Data"] = roots, ["TotalCount"] = roots.Count });
                case "GET credentials":
                    string folder = query("folderId");
                    return Raw(Where("pamcredentials", c => folder == null || (string)c["folderID"] == folder));
                case "GET vault/{id}/account":
                    var accounts = Where("pamcredentials", c => (string)c["folderID"] == id);
                    return Raw(new JsonObject { ["Data"] = accounts, ["TotalCount"] = accounts.Count });
                case "GET accounts/{id}":
                    return credential == null ? Plain(HttpStatusCode.NotFound) : Raw(new JsonObject { ["ID"] = id, ["Name"] = credential["name"]?.DeepClone(), ["FolderID"] = credential["folderID"]?.DeepClone(), ["Checkouts"] = new JsonArray(checkouts.Values.Where(c => (string)c["credentialID"] == id && IsCurrent(c)).Select(c => c.DeepClone()).ToArray()) });
                case "GET credentials/brokering/tree":
                    return Raw(Tree(null));
                case "GET credentials/brokering/{id}":
                    return credential == null ? Plain(HttpStatusCode.NotFound) : Raw(new JsonObject { ["ID"] = id, ["Name"] = credential["name"]?.DeepClone(), ["IsCheckedOutByMe"] = Held(id, userID) != null });
                case "GET credentials/{id}/ping":
                    return credential == null ? Plain(HttpStatusCode.NotFound) : Raw(new JsonObject { ["CredentialID"] = id, ["IsSynchronized"] = credential["password"] != null, ["LastReset"] = credential["passwordReset"]?.DeepClone() });
                case "GET credentials/{id}/next-action":
                    return credential == null ? Plain(HttpStatusCode.NotFound) : Raw(NextAction(id, userID));
                case "GET credentials/{id}/users":
                    return credential == null ? Plain(HttpStatusCode.NotFound) : Raw(new JsonArray(rights.Where(r => r.Value.Administrator).Select(r => new JsonObject { ["ID"] = userIDs[r.Key].ToString(), ["Name"] = r.Key }).ToArray()));
                case "PATCH passwords/{id}/reset":
                    if (credential == null)
                    {
                        return Plain(HttpStatusCode.NotFound);
                    }

                    credentials[id] = Set(Set(credential, "password", Convert.ToBase64String(RandomNumberGenerator.GetBytes(18))), "passwordReset", DateTime.UtcNow.ToString("o"));
                    return Plain(HttpStatusCode.NoContent);
                case "GET passwords/{id}/brokering":
                    if (credential == null)
                    {
                        return Envelope(6, null, "The privileged account does not exist.");
                    }

                    return Held(id, userID) is { } mine && (int)mine["status"] == Active ? Envelope(0, credential["password"]?.DeepClone()) : Envelope(3, null, "The privileged account is not checked out by you.");
                case "GET otp/resolve/{id}":
                    return credential?["otp"] == null ? Plain(HttpStatusCode.NotFound) : Raw(credential["otp"]);
                case "GET certificates/{id}":
                    return credential?["certificate"] == null ? Envelope(6, null, "The privileged account has no certificate.") : Envelope(0, credential["certificate"].DeepClone());
                case "GET logs":
                    var parameters = JsonNode.Parse(query("parametersString") ?? "{}", new JsonNodeOptions { PropertyNameCaseInsensitive = true });
                    var logs = Table("pamlogs").Values.OrderByDescending(l => (string)l["Date"]).ToArray();
                    return Raw(new JsonObject { ["Logs"] = Copies(logs.Take((int?)parameters["RowCount"] ?? int.MaxValue)), ["Count"] = logs.Length });
                case "POST checkouts":
                    id = (string)body["credentialID"];
                    if (!credentials.ContainsKey(id))
                    {
                        return Plain(HttpStatusCode.NotFound);
                    }

                    if (checkouts.Values.Any(c => (string)c["credentialID"] == id && IsCurrent(c) && (string)c["userID"] != userID))
                    {
                        return Plain(HttpStatusCode.Conflict);
                    }

                    var checkout = new JsonObject { ["id"] = Guid.NewGuid().ToString(), ["credentialID"] = id, ["userID"] = userID, ["status"] = (int?)body["status"] == Pending ? Pending : Active, ["isAutomatic"] = (bool?)body["isAutomatic"] ?? false };
                    Keep("pamcheckouts", new JsonArray(checkout.DeepClone()));
                    return Raw(checkout);
                case "GET checkouts":
                    var statuses = query("status")?.Split(',').Select(int.Parse).ToArray();
                    string credentialID = query("credentialID"), folderID = query("folderId");
                    return Raw(Where("pamcheckouts", c => (credentialID == null || (string)c["credentialID"] == credentialID) && (statuses == null || statuses.Contains((int)c["status"]))
                        && (folderID == null || (string)credentials.GetValueOrDefault((string)c["credentialID"])?["folderID"] == folderID)));
                case "GET checkouts/summary":
                    string vault = query("pamVaultId");
                    return Raw(Where("pamcheckouts", c => IsCurrent(c) && (vault == null || (string)credentials.GetValueOrDefault((string)c["credentialID"])?["folderID"] == vault)));
                case "GET checkouts/{id}":
                    return checkouts.TryGetValue(id, out var found) ? Raw(found) : Plain(HttpStatusCode.NotFound);
                case "GET checkouts/{id}/cancel":
                    if (!checkouts.TryGetValue(id, out var cancelled) || (string)cancelled["userID"] != userID)
                    {
                        return Plain(HttpStatusCode.Forbidden);
                    }

                    return IsCurrent(cancelled) ? Raw(checkouts[id] = Set(cancelled, "status", Cancelled)) : Plain(HttpStatusCode.Conflict);
                case "PUT checkouts/{id}":
                    // The holder checks in or cancels; an administrator other than the holder approves a pending checkout.
                    int? status = (int?)body["status"];
                    if (!checkouts.TryGetValue(id, out var held) || !IsCurrent(held)
                        || ((string)held["userID"] == userID ? status == Active : !(rights[user].Administrator && (int)held["status"] == Pending && status == Active)))
                    {
                        return Plain(HttpStatusCode.Forbidden);
                    }

                    return Raw(checkouts[id] = Set(held, "status", status));
            }

            return Plain(HttpStatusCode.NotFound);
        }

        /// <summary>Creates, lists, reads, updates (creating too when <paramref name="putCreates"/>) or deletes a PAM record.</summary>
        private (HttpStatusCode, string, object) Record(string name, string method, string id, JsonNode body, bool putCreates)
        {
            var records = Table(name);
            switch (method)
            {
                case "POST":
                    var created = Set(body, "id", (string)body["id"] ?? Guid.NewGuid().ToString());
                    return records.TryAdd((string)created["id"], created) ? Raw(created) : Plain(HttpStatusCode.Conflict);
                case "PUT":
                    return putCreates || records.ContainsKey(id) ? Raw(records[id] = Set(body, "id", id)) : Plain(HttpStatusCode.NotFound);
                case "DELETE":
                    return records.TryRemove(id, out var removed) ? Raw(removed) : Plain(HttpStatusCode.NotFound);
                default:
                    return id == null ? Raw(Items(name)) : records.TryGetValue(id, out var found) ? Raw(found) : Plain(HttpStatusCode.NotFound);
            }
        }

        /// <summary>An answer with no body: a refusal, or a success with nothing to say.</summary>
        private static (HttpStatusCode, string, object) Plain(HttpStatusCode status)
        {
            return (status, "text/plain", string.Empty);
        }

        private static bool IsCurrent(JsonNode checkout)
        {
            return (int)checkout["status"] == Active || (int)checkout["status"] == Pending;
        }

        /// <summary>The user's current (active or pending) checkout of the credential, or null.</summary>
        private JsonNode Held(string credential, string userID)
        {
            return Table("pamcheckouts").Values.FirstOrDefault(c => (string)c["credentialID"] == credential && (string)c["userID"] == userID && IsCurrent(c));
        }

        /// <summary>What the user does next with the credential: use it, wait for approval, wait for its holder, or check it out.</summary>
        private JsonObject NextAction(string credential, string userID)
        {
            var mine = Held(credential, userID);
            bool taken = Table("pamcheckouts").Values.Any(c => (string)c["credentialID"] == credential && IsCurrent(c));
            string action = mine != null ? ((int)mine["status"] == Active ? "Use" : "WaitForApproval") : taken ? "WaitForCheckIn" : "CheckOut";
            return new JsonObject { ["Action"] = action, ["CheckoutID"] = mine?["id"]?.DeepClone() };
        }

        /// <summary>The folder (the root for null) with its credentials and its sub-folders, each likewise.</summary>
        private JsonObject Tree(JsonNode folder)
        {
            string id = (string)folder?["id"];
            return new JsonObject
            {
                ["ID"] = id,
                ["Name"] = folder?["name"]?.DeepClone(),
                ["Credentials"] = Where("pamcredentials", c => (string)c["folderID"] == id),
                ["Folders"] = new JsonArray(Table("pamfolders").Values.Where(f => (string)f["folderID"] == id).Select(f => (JsonNode)Tree(f)).ToArray()),
            };
        }

        /// <summary>The gateway the entry's sessions went through last; null when none did.</summary>
        private string ConnectionGateway(string connectionID)
        {
            return Table("tokens").Values.Where(t => (string)t["ConnectionID"] == connectionID && Table("gateways").ContainsKey((string)t["GatewayID"])).MaxBy(t => (long)t["Issued"])?["GatewayID"]?.ToString();
        }

        /// <summary>Issues the user a token for a session of the entry through the gateway.</summary>
        private (HttpStatusCode, string, object) IssueToken(string connectionID, string gatewayID, string user)
        {
            var issued = new JsonObject { ["id"] = Guid.NewGuid().ToString("N"), ["GatewayID"] = gatewayID, ["ConnectionID"] = connectionID, ["UserName"] = user, ["Issued"] = DateTime.UtcNow.Ticks };
            Keep("tokens", new JsonArray(issued));
            return Envelope(0, new JsonObject { ["Token"] = issued["id"].DeepClone() });
        }
    }
}
