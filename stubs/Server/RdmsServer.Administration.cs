// Part of the stand-in for the product's server (see RdmsServer.cs): the routes of handbook, attachments, secure messages, Send, logs, users, roles, vaults, Active Directory, subscriptions, two-factor and authentication modes, instance information, diagnostics, entry overrides and sealing.
using System.Collections.Specialized;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace Daldevel.Servers
{
    public partial class RdmsServer
    {
        /// <summary>Answers the routes of handbook, attachments, secure messages, Send, logs, users, roles, vaults, Active Directory, subscriptions, two-factor and authentication modes, instance information, diagnostics, entry overrides and sealing; null for any other route.</summary>
        private (HttpStatusCode, string, object)? AnswerAdministration(HttpListenerRequest request, string[] segments, JsonNode body, byte[] raw, string user)
        {
            // Segments that are IDs (GUIDs or numbers) stand as {id} in the route and in order in ids.
            string[] ids = segments.Skip(1).Where(IsID).ToArray();
            string route = request.HttpMethod + " /" + string.Join('/', segments.Skip(1).Select(s => IsID(s) ? "{id}" : s));
            string userID = userIDs.GetValueOrDefault(user).ToString();
            NameValueCollection query = request.QueryString;
            if (route.StartsWith("PUT /connection/override/save", StringComparison.Ordinal))
            {
                string entry = (string)body?["connectionID"];
                if (entry == null)
                {
                    return Envelope(1, null, "The override names no entry.");
                }

                return entries.ContainsKey(entry) ? Keep("overrides", new JsonArray(Set(body, "id", entry))) : Envelope(6, null, "The entry does not exist.");
            }

            switch (route)
            {
                case "PUT /handbook/pages":
                    // The version a page update replaces goes to the page's history; the page itself is kept by the handbook route of RdmsServer.cs.
                    if (Table("handbook").TryGetValue((string)body["id"] ?? string.Empty, out var former))
                    {
                        string historyID = Guid.NewGuid().ToString();
                        Table("handbookhistory")[historyID] = Set(Set(Set(Set(former, "pageID", former["id"]?.DeepClone()), "id", historyID), "modifiedUsername", user), "date", Now);
                    }

                    return null;
                case "GET /handbook/{id}/histories":
                    return Envelope(0, Where("handbookhistory", h => Is(h["connectionID"], ids[0])));
                case "DELETE /handbook/histories/{id}":
                    return Table("handbookhistory").TryRemove(ids[0], out _) ? Envelope(0) : Envelope(6, null, "The history does not exist.");
                case "DELETE /handbook/{id}/histories/{id}":
                    var pageHistory = Table("handbookhistory").Where(h => Is(h.Value["connectionID"], ids[0]) && Is(h.Value["pageID"], ids[1])).ToArray();
                    return pageHistory.Count(h => Table("handbookhistory").TryRemove(h.Key, out _)) > 0 ? Envelope(0) : Envelope(6, null, "The page has no history.");
                case "GET /handbook/summary/{id}":
                    return Envelope(0, Where("handbook", p => Is(p["connectionID"], ids[0]), p => Set(p, "content", null)));
                case "PUT /handbook/summary/batch":
                    var summaries = body.AsArray();
                    if (summaries.Any(s => !Table("handbook").ContainsKey((string)s["id"] ?? string.Empty)))
                    {
                        return Envelope(6, null, "A summary names no page.");
                    }

                    foreach (var summary in summaries)
                    {
                        Table("handbook")[(string)summary["id"]] = Merge(Table("handbook")[(string)summary["id"]], summary);
                    }

                    return Envelope(0);
                case "GET /repository/{id}/handbook":
                    long pageLimit = long.Parse(query["maximumSizeInMb"] ?? "0") * 1024 * 1024;
                    return Envelope(0, Where("handbook", p => InVault((string)p["connectionID"], ids[0]) && Encoding.UTF8.GetByteCount((string)p["content"] ?? string.Empty) <= pageLimit));
                case "GET /handbook/pages":
                    string filter = query["filter"], title = query["title"], text = query["body"];
                    return Envelope(0, Where("handbook", p => (Has(p["title"], filter) || Has(p["content"], filter)) && Has(p["title"], title) && Has(p["content"], text)));

                case "DELETE /attachment/delete/{id}":
                    Table("documents").TryRemove(ids[0], out _);
                    return Table("attachments").TryRemove(ids[0], out _) ? Envelope(0) : Envelope(6, null, "The attachment does not exist.");
                case "GET /repository/{id}/attachment":
                    long attachmentLimit = long.Parse(query["sizeInMB"] ?? "0") * 1024 * 1024;
                    return Envelope(0, Where("attachments", a => InVault((string)a["connectionID"], ids[0]) && (Table("documents").TryGetValue((string)a["id"], out var d) ? Convert.FromBase64String((string)d["bytes"]).Length : 0) <= attachmentLimit));
                case "POST /attachment/embedded":
                    var embedded = PrivateAttachments(body).FirstOrDefault(a => Table("documents").ContainsKey((string)a["id"]));
                    return embedded == null ? Envelope(6, null, "The entry has no such attachment.") : Envelope(0, Table("documents")[(string)embedded["id"]]["bytes"].DeepClone());
                case "POST /attachment/private":
                    return Envelope(0, new JsonArray(PrivateAttachments(body).Select(a => a.DeepClone()).ToArray()));

                case "DELETE /secure-messages/delete":
                    // The user's messages leave the user's box; a message is gone once no recipient is left.
                    foreach (var mine in Table("messages").Where(m => ToMe(m.Value, user)).ToArray())
                    {
                        var others = new JsonArray(mine.Value["recipients"].AsArray().Where(r => (string)r != userID).Select(r => r.DeepClone()).ToArray());
                        if (others.Count == 0)
                        {
                            Table("messages").TryRemove(mine.Key, out _);
                        }
                        else
                        {
                            Table("messages")[mine.Key] = Set(mine.Value, "recipients", others);
                        }
                    }

                    return Envelope(0);
                case "GET /secure-messages/{id}/attachments/{id}":
                    var attached = Table("messages").TryGetValue(ids[0], out var letter) && ToMe(letter, user) ? letter["attachments"]?.AsArray().FirstOrDefault(a => Is(a["id"], ids[1])) : null;
                    return attached == null ? Envelope(6, null, "The message has no such attachment.") : Envelope(0, attached.DeepClone());

                case "PUT /log-entry":
                    var line = LatestLog(user, (string)body["connectionID"], false);
                    return line == null ? Envelope(6, null, "You have no log entry for the entry.") : Keep("logs", new JsonArray(Merge(line, Set(body, "userName", user))));
                case "POST /logentry/update":
                    var open = LatestLog(user, (string)body?["connectionID"], true);
                    return open == null ? Envelope(6, null, "You have no open log entry.") : Keep("logs", new JsonArray(Set(open, "endDate", Now)));
                case "GET /logs/connection-last-usage":
                    return Envelope(0, new JsonArray(Table("logs").Values.GroupBy(l => l["connectionID"]?.ToString()).Select(g => g.OrderBy(l => (string)l["date"]).Last())
                        .Select(l => new JsonObject { ["connectionID"] = l["connectionID"]?.DeepClone(), ["userName"] = l["userName"]?.DeepClone(), ["date"] = l["date"]?.DeepClone() }).ToArray()));
                case "POST /administration-logs":
                    return Envelope(0, Matching("adminlogs", body));
                case "POST /loginattempt":
                    return Envelope(0, Matching("loginattempts", body));
                case "POST /logmessages":
                    return Envelope(0, Matching("logmessages", body));
                case "GET /logprofilers":
                    return Envelope(0, Items("profilers"));

                case "PUT /security/users":
                    foreach (var saved in body["userEntity"].AsArray())
                    {
                        SaveUser(saved, user);
                    }

                    return Envelope(0);
                case "PUT /security/user/save":
                    return Table("users").ContainsKey((string)body["id"] ?? string.Empty) ? SaveUser(body, user) : Envelope(6, null, "The user does not exist.");
                case "GET /security/users/list":
                    return Envelope(0, new JsonArray(Table("users").Values.Select(ListItem).ToArray()));
                case "GET /v3/users":
                    return Raw(Paged(Table("users").Values.Select(ListItem), query));
                case "DELETE /security/userinfo/delete/{id}":
                    if (!Table("users").TryRemove(ids[0], out var removed))
                    {
                        return Envelope(6, null, "The user does not exist.");
                    }

                    // A deleted user can no longer sign in.
                    users.TryRemove((string)removed["name"] ?? string.Empty, out _);
                    return AdminLog(user, "UserDeleted", (string)removed["name"]);
                case "GET /security/userinfo/history/data/{id}":
                    return Table("userhistory").TryGetValue(ids[0], out var version) ? Envelope(0, version["data"].DeepClone()) : Envelope(6, null, "The version does not exist.");
                case "POST /security/users/roaming-settings":
                    return Table("roaming").TryGetValue(RoamingKey(user, body), out var roaming) ? Envelope(0, roaming.DeepClone()) : Envelope(6, null, "The setting does not exist.");
                case "PUT /security/users/roaming-settings/save":
                    Table("roaming")[RoamingKey(user, body)] = body.DeepClone();
                    return Envelope(0);
                case "PATCH /security/user/profile":
                    return Table("users").TryGetValue(userID, out var profile) ? Keep("users", new JsonArray(Merge(profile, body))) : Envelope(6, null, "The user does not exist.");
                case "GET /security/supportedserverusertypes":
                    // The stand-in's own users sign in with a password; domain users come with a domain configuration.
                    var types = new JsonArray(new JsonObject { ["name"] = "Builtin" });
                    if (!Table("domains").IsEmpty)
                    {
                        types.Add(new JsonObject { ["name"] = "Domain" });
                    }

                    return Envelope(0, types);
                case "GET /security/application/users/list":
                    return Envelope(0, new JsonArray(Table("assignments").Where(a => a.Key.EndsWith("/applications", StringComparison.Ordinal)).SelectMany(a => a.Value.AsArray())
                        .GroupBy(a => a["id"]?.ToString()).Select(g => ListItem(g.First())).ToArray()));

                case "GET /security/roles/basic":
                    return Envelope(0, new JsonArray(Table("roles").Values.Select(ListItem).ToArray()));
                case "GET /v3/usergroups":
                    return Raw(Paged(Table("roles").Values.Select(ListItem), query));
                case "GET /security/roles/{id}/users":
                    return Table("roles").ContainsKey(ids[0]) ? Envelope(0, Table("roleassignments").GetValueOrDefault(ids[0])?.DeepClone() ?? new JsonArray()) : Envelope(6, null, "The role does not exist.");
                case "PUT /security/roles/{id}/users":
                    if (!Table("roles").TryGetValue(ids[0], out var assigned))
                    {
                        return Envelope(6, null, "The role does not exist.");
                    }

                    Table("roleassignments")[ids[0]] = body.DeepClone();
                    return AdminLog(user, "RoleAssigned", (string)assigned["name"]);
                case "DELETE /security/roleinfo/delete/{id}":
                    if (!Table("roles").TryRemove(ids[0], out var role))
                    {
                        return Envelope(6, null, "The role does not exist.");
                    }

                    Table("roleassignments").TryRemove(ids[0], out _);
                    return AdminLog(user, "RoleDeleted", (string)role["name"]);

                case "GET /security/repositories":
                    bool.TryParse(query["includeMyVaults"], out bool mineToo);
                    bool.TryParse(query["includePrivateVault"], out bool privateToo);
                    bool.TryParse(query["includePublicVaults"], out bool publicToo);
                    return Envelope(0, Where("vaults", v => (bool?)v["isPrivate"] == true ? privateToo : mineToo || publicToo));
                case "GET /security/repositories/{id}":
                    return Table("vaults").TryGetValue(ids[0], out var vault) ? Envelope(0, vault.DeepClone()) : Envelope(6, null, "The vault does not exist.");
                case "PUT /security/repositories":
                    if (body?["id"] == null)
                    {
                        return Envelope(1, null, "The vault has no ID.");
                    }

                    Keep("vaults", new JsonArray(body.DeepClone()));
                    return AdminLog(user, "VaultSaved", (string)body["name"]);
                case "DELETE /security/repositories/{id}":
                case "DELETE /security/repositories/{id}/{id}":
                    // With a second ID the vault's entries move to that vault; else they go with it.
                    if (!ids.All(Table("vaults").ContainsKey))
                    {
                        return Envelope(6, null, "The vault does not exist.");
                    }

                    foreach (var (key, moved) in entries.Where(e => InVault(e.Key, ids[0])).ToArray())
                    {
                        if (ids.Length > 1)
                        {
                            moved["repositoryID"] = ids[1];
                        }
                        else
                        {
                            entries.TryRemove(key, out _);
                        }
                    }

                    Table("vaults").TryRemove(ids[0], out var deleted);
                    return AdminLog(user, "VaultDeleted", (string)deleted["name"]);
                case "GET /security/repositories/{id}/ispasswordprotected":
                    return Table("vaults").TryGetValue(ids[0], out var guarded) ? Envelope(0, !string.IsNullOrEmpty((string)guarded["password"])) : Envelope(6, false, "The vault does not exist.");

                case "POST /active-directory/domain-configurations":
                    if (body == null)
                    {
                        return Envelope(1, null, "The configuration is empty.");
                    }

                    body["id"] ??= Guid.NewGuid().ToString();
                    return Table("domains").TryAdd((string)body["id"], body.DeepClone()) ? Envelope(0) : Envelope(1, null, "The configuration already exists.");
                case "GET /active-directory/domain-configurations":
                    return Envelope(0, Items("domains"));
                case "GET /active-directory/domain-configurations/{id}":
                    return Table("domains").TryGetValue(ids[0], out var domain) ? Envelope(0, domain.DeepClone()) : Envelope(6, null, "The configuration does not exist.");
                case "PUT /active-directory/domain-configurations/{id}":
                    return Table("domains").ContainsKey(ids[0]) ? Keep("domains", new JsonArray(Set(body, "id", ids[0])), Set(body, "id", ids[0])) : Envelope(6, null, "The configuration does not exist.");
                case "DELETE /active-directory/domain-configurations/{id}":
                    return Table("domains").TryRemove(ids[0], out _) ? Envelope(0) : Envelope(6, null, "The configuration does not exist.");
                case "GET /domains/ad/users":
                    return Envelope(0, new JsonArray(DomainUsers(query["domainNames"]).Select(u => u.DeepClone()).ToArray()));
                case "POST /domains/ad/users/import":
                    // One answer a user asked for: the user made from the directory's, or why not.
                    var imported = new JsonArray();
                    foreach (var asked in body.AsArray())
                    {
                        var found = DomainUsers((string)asked["domain"]).FirstOrDefault(u => Is(u["userName"], (string)asked["userName"]));
                        if (found == null || Table("users").Values.Any(u => Is(u["name"], (string)found["userName"])))
                        {
                            imported.Add(new JsonObject { ["Result"] = found == null ? 6 : 1, ["ErrorMessage"] = found == null ? "The domain has no such user." : "The user already exists." });
                            continue;
                        }

                        var made = new JsonObject { ["id"] = Guid.NewGuid().ToString(), ["name"] = found["userName"].DeepClone(), ["displayName"] = found["displayName"]?.DeepClone() };
                        SaveUser(made, user);
                        imported.Add(new JsonObject { ["Result"] = 0, ["Data"] = made.DeepClone() });
                    }

                    return Raw(imported);

                case "GET /security/subscriptions/{id}":
                    return Table("users").ContainsKey(ids[0]) ? Envelope(0, Where("subscriptions", s => Is(s["userID"], ids[0]))) : Envelope(6, null, "The user does not exist.");
                case "PUT /security/subscriptions/save":
                    // Each subscription is kept when it names a known user; the answer says so for each.
                    var results = new JsonArray();
                    foreach (var subscription in body["subscriptions"].AsArray())
                    {
                        bool known = Table("users").ContainsKey((string)subscription["userID"] ?? string.Empty);
                        string subscriptionID = (string)subscription["id"] ?? Guid.NewGuid().ToString();
                        if (known)
                        {
                            Table("subscriptions")[subscriptionID] = Set(subscription, "id", subscriptionID);
                        }

                        results.Add(new JsonObject { ["id"] = subscriptionID, ["result"] = known ? 0 : 6 });
                    }

                    bool all = results.All(r => (int)r["result"] == 0);
                    return Envelope(all ? 0 : 6, results, all ? null : "A subscription names no user.");
                case "GET /security/subscriptions/HasSubscription":
                    return Envelope(0, new JsonArray(Table("subscriptions").Values.Select(s => s["userID"].ToString()).Distinct(StringComparer.OrdinalIgnoreCase).Select(u => (JsonNode)u).ToArray()));

                case "PUT /security/twofactor/save":
                case "PUT /configuration/authentication":
                    if (body == null)
                    {
                        return Envelope(1, null, "The configuration is empty.");
                    }

                    Table("configuration")[segments[^1] == "save" ? "two-factor" : "authentication"] = body.DeepClone();
                    return AdminLog(user, "ConfigurationSaved", segments[^1] == "save" ? "two-factor" : "authentication");
                case "GET /configuration/two-factor":
                case "GET /configuration/authentication":
                    return Table("configuration").TryGetValue(segments[^1], out var configuration) ? Envelope(0, configuration.DeepClone()) : Envelope(6, null, "Nothing is configured.");
                case "GET /2fa/{id}":
                    // The user's factor is the configured one, with an authenticator secret the server makes once for each user.
                    if (!Table("users").ContainsKey(ids[0]))
                    {
                        return Envelope(6, null, "The user does not exist.");
                    }

                    var secret = Table("secrets").GetOrAdd(ids[0], _ => string.Concat(RandomNumberGenerator.GetBytes(16).Select(b => "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567"[b % 32])));
                    var info = new XElement("TwoFactorInfo", new XElement("AuthenticationType", Factor() ?? "None"), new XElement("Key", (string)secret));
                    return Envelope(0, Convert.ToBase64String(Encoding.UTF8.GetBytes(info.ToString())));
                case "GET /security/2fa/generate-alternate-backup-codes":
                    // New codes replace the user's former ones.
                    if (Factor() is null or "None")
                    {
                        return Envelope(1, null, "Two-factor authentication is not configured.");
                    }

                    var codes = new JsonArray(Enumerable.Range(0, 10).Select(_ => (JsonNode)RandomNumberGenerator.GetInt32(100000000).ToString("D8")).ToArray());
                    Table("backupcodes")[userID] = codes.DeepClone();
                    return Envelope(0, codes);

                case "GET /public-instance-information":
                    return Envelope(0, new JsonObject { ["address"] = Address, ["authentication"] = Table("configuration").GetValueOrDefault("authentication")?.DeepClone() });
                case "GET /private-instance-information":
                case "GET /support/diagnostic":
                    return Envelope(0, new JsonObject { ["users"] = Table("users").Count, ["vaults"] = Table("vaults").Count, ["entries"] = entries.Count, ["sessions"] = sessions.Count, ["issues"] = Table("issues").Count, ["errors"] = Table("logmessages").Count });
                case "POST /report-an-issue":
                    if (body == null)
                    {
                        return Envelope(1, null, "The issue is empty.");
                    }

                    Table("issues")[Guid.NewGuid().ToString()] = new JsonObject { ["userName"] = user, ["date"] = Now, ["issue"] = body.DeepClone() };
                    return Envelope(0);

                case "GET /security/connectionoverrides/hash":
                    string overrides = string.Concat(Table("overrides").OrderBy(o => o.Key, StringComparer.OrdinalIgnoreCase).Select(o => o.Value.ToJsonString()));
                    return Envelope(0, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(overrides))));

                case "GET /connection/sealable/{id}":
                    // An administrator may seal an entry that is not sealed yet; a refusal still answers false, the client reading a bool.
                    return entries.TryGetValue(ids[0], out var sealable) ? Envelope(0, rights[user].Administrator && !IsSealed(sealable)) : Envelope(6, false, "The entry does not exist.");
                case "POST /connection/unseal/{id}":
                    // Unsealing tells every administrator, with a secure message.
                    if (!entries.TryGetValue(ids[0], out var sealedEntry))
                    {
                        return Envelope(6, null, "The entry does not exist.");
                    }

                    if (!IsSealed(sealedEntry))
                    {
                        return Envelope(1, null, "The entry is not sealed.");
                    }

                    sealedEntry["data"] = ((string)sealedEntry["data"]).Replace("<SealState>Sealed</SealState>", "<SealState>None</SealState>");
                    var administrators = rights.Where(r => r.Value.Administrator).Select(r => (JsonNode)userIDs[r.Key].ToString()).ToArray();
                    return Keep("messages", new JsonArray(new JsonObject { ["id"] = Guid.NewGuid().ToString(), ["subject"] = "Entry unsealed", ["message"] = $"{user} unsealed the entry {sealedEntry["name"]}.", ["isRead"] = false, ["recipients"] = new JsonArray(administrators) }));

                case "POST /daldevel-send/create-link":
                    if (body == null)
                    {
                        return Envelope(1, null, "The message is empty.");
                    }

                    string link = Guid.NewGuid().ToString("N");
                    Table("sends")[link] = new JsonObject { ["userName"] = user, ["date"] = Now, ["message"] = body.DeepClone() };
                    return Envelope(0, $"{Address}send/{link}");
                case "POST /daldevel-send/send-message":
                    if (body?["recipients"] == null)
                    {
                        return Envelope(1, null, "The message names no recipient.");
                    }

                    Table("sends")[Guid.NewGuid().ToString("N")] = new JsonObject { ["userName"] = user, ["date"] = Now, ["message"] = body.DeepClone(), ["sent"] = true };
                    return Envelope(0);
            }

            return null;
        }

        private static string Now => DateTime.UtcNow.ToString("o");

        private static bool IsID(string segment)
        {
            return Guid.TryParse(segment, out _) || int.TryParse(segment, out _);
        }

        private static bool Is(JsonNode node, string value)
        {
            return value != null && string.Equals(node?.ToString(), value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Whether the text holds the part, ignoring case; an empty part is held by any text.</summary>
        private static bool Has(JsonNode text, string part)
        {
            return string.IsNullOrEmpty(part) || (text?.ToString() ?? string.Empty).Contains(part, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The item with the changes' members put over its own.</summary>
        private static JsonNode Merge(JsonNode item, JsonNode changes)
        {
            item = item.DeepClone();
            foreach (var (name, value) in changes.AsObject())
            {
                item[name] = value?.DeepClone();
            }

            return item;
        }

        private static JsonObject ListItem(JsonNode item)
        {
            return new JsonObject { ["id"] = item["id"]?.DeepClone(), ["name"] = item["name"]?.DeepClone(), ["displayName"] = item["displayName"]?.DeepClone() };
        }

        /// <summary>One page of the items by name (PageNumber from 1, PageSize 0 for all), with their count.</summary>
        private static JsonObject Paged(IEnumerable<JsonObject> items, NameValueCollection query)
        {
            var all = items.OrderBy(i => i["name"]?.ToString(), StringComparer.OrdinalIgnoreCase).ToArray();
            int size = int.TryParse(query["PageSize"], out int s) && s > 0 ? s : Math.Max(all.Length, 1);
            int number = int.TryParse(query["PageNumber"], out int n) && n > 0 ? n : 1;
            return new JsonObject { ["Data"] = new JsonArray(all.Skip((number - 1) * size).Take(size).ToArray()), ["TotalCount"] = all.Length };
        }

        /// <summary>Copies of the named table's items that are wanted, each shown through <paramref name="shown"/> when given.</summary>
        private JsonArray Where(string name, Func<JsonNode, bool> wanted, Func<JsonNode, JsonNode> shown = null)
        {
            return new JsonArray(Table(name).Values.Where(wanted).Select(i => (shown ?? (n => n))(i.DeepClone())).ToArray());
        }

        /// <summary>The items whose members equal each member the filter sets (all for an empty filter).</summary>
        private JsonArray Matching(string name, JsonNode filter)
        {
            var set = filter?.AsObject().Where(f => f.Value != null).ToArray() ?? Array.Empty<KeyValuePair<string, JsonNode>>();
            return Where(name, i => set.All(f => Is(i[f.Key], f.Value.ToString())));
        }

        private bool InVault(string entryID, string vault)
        {
            return entryID != null && entries.TryGetValue(entryID, out var entry) && InVault(entry, vault);
        }

        private IEnumerable<JsonNode> PrivateAttachments(JsonNode asked)
        {
            return Table("attachments").Values.Where(a => (bool?)a["isPrivate"] == true && Is(a["connectionID"], (string)asked["connectionID"]) && Is(a["privateSubType"], (string)asked["privateSubType"]));
        }

        /// <summary>The user's latest log entry, of the entry when one is named, and only among those not ended when asked.</summary>
        private JsonNode LatestLog(string user, string entryID, bool open)
        {
            return Table("logs").Values.Where(l => (string)l["userName"] == user && (entryID == null || Is(l["connectionID"], entryID)) && (!open || l["endDate"] == null)).OrderBy(l => (string)l["date"]).LastOrDefault();
        }

        /// <summary>Writes what an administrator did to the administration log.</summary>
        private (HttpStatusCode, string, object) AdminLog(string user, string action, string message)
        {
            return Keep("adminlogs", new JsonArray(new JsonObject { ["id"] = Guid.NewGuid().ToString(), ["userName"] = user, ["action"] = action, ["message"] = message, ["date"] = Now }));
        }

        /// <summary>Keeps a user; the version it replaces goes to the user history, numbered from 1.</summary>
        private (HttpStatusCode, string, object) SaveUser(JsonNode saved, string by)
        {
            string id = (string)saved["id"];
            if (Table("users").TryGetValue(id, out var former))
            {
                var history = Table("userhistory");
                lock (history)
                {
                    string number = (history.Count + 1).ToString();
                    history[number] = new JsonObject { ["id"] = number, ["userID"] = id, ["data"] = former.ToJsonString(), ["modifiedUsername"] = by, ["date"] = Now };
                }
            }

            Table("users")[id] = saved.DeepClone();
            return AdminLog(by, "UserSaved", (string)saved["name"]);
        }

        private static string RoamingKey(string user, JsonNode body)
        {
            // The setting type's first member is its default, which the client leaves out.
            return $"{user}/{(string)body?["settingType"] ?? "Default"}/{(string)body?["cacheId"]}";
        }

        /// <summary>The users a domain configuration lists, of the domains named (several with commas).</summary>
        private IEnumerable<JsonNode> DomainUsers(string domainNames)
        {
            var names = (domainNames ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return Table("domains").Values.Where(d => names.Contains((string)d["domain"], StringComparer.OrdinalIgnoreCase)).SelectMany(d => d["users"]?.AsArray() ?? new JsonArray());
        }

        private string Factor()
        {
            return Table("configuration").GetValueOrDefault("two-factor")?["authenticationType"]?.ToString();
        }

        private static bool IsSealed(JsonNode entry)
        {
            return ((string)entry["data"])?.Contains("<SealState>Sealed</SealState>") == true;
        }
    }
}
