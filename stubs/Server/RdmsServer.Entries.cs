// Part of the stand-in for the product's server (see RdmsServer.cs): the routes of sign-in and session, entries, open sessions, lookups and cache, global entry templates, partial entries, custom images, data-source settings, entry and vault access requests.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace Daldevel.Servers
{
    public partial class RdmsServer
    {
        /// <summary>
        /// Answers the routes of sign-in and session, entries, open sessions, lookups and cache, global entry templates, partial entries, custom images, data-source settings, entry and vault access requests; null for any other route.
        /// An open session is a log line of the action "Opened" not yet marked closed; the user vault is the vault whose ID is the user's; a vault's version is a hash of its entries.
        /// </summary>
        private (HttpStatusCode, string, object)? AnswerEntries(HttpListenerRequest request, string[] segments, JsonNode body, byte[] raw, string user)
        {
            string userID = userIDs[user].ToString();
            switch (segments)
            {
                case ["POST ", "info_entity"]:
                    return Envelope(0, new JsonObject { ["TokenId"] = request.Headers["tokenId"], ["UserName"] = user });
                case ["GET ", "account"]:
                    return Envelope(0, Set(Table("accounts").GetValueOrDefault(user) ?? new JsonObject(), "userName", user));
                case ["PUT ", "account"]:
                    Table("accounts")[user] = body.DeepClone();
                    return Envelope(0);

                case ["PUT ", "connection", "connections", "save"]:
                    foreach (var saved in body.AsArray())
                    {
                        SaveEntry(saved.DeepClone().AsObject(), user);
                    }

                    return Envelope(0);
                case ["DELETE ", "connection", "delete", var gone]:
                    if (!entries.TryRemove(gone, out var deleted))
                    {
                        return Envelope(6, null, "The entry does not exist.");
                    }

                    var versions = history.GetOrAdd(gone, _ => new List<JsonObject>());
                    lock (versions)
                    {
                        versions.Add(new JsonObject { ["ID"] = versions.Count + 1, ["ModifiedUsername"] = user, ["ModifiedDate"] = DateTime.UtcNow, ["Entry"] = deleted });
                    }

                    return Envelope(0);
                case ["POST ", "connection", "connectiontypes"]:
                    var vaults = body["repositoryIDs"]?.AsArray().Select(v => (string)v).ToArray() ?? Array.Empty<string>();
                    return Envelope(0, new JsonArray(entries.Values.Where(e => vaults.Any(v => InVault(e, v))).Select(e => (int?)e["connectionType"] ?? 0).Distinct().Order().Select(t => (JsonNode)t).ToArray()));
                case ["GET ", "connections", var parent, "sub-connections"]:
                    return entries.ContainsKey(parent) ? Envelope(0, Copies(entries.Values.Where(e => Same(Xml(e, "ParentID"), parent)))) : Envelope(6, null, "The entry does not exist.");
                case ["GET ", "connection", "historydeleted", var vault]:
                    var removed = history.Where(h => !entries.ContainsKey(h.Key)).Select(h => (h.Key, Last: h.Value.LastOrDefault())).Where(h => h.Last != null && InVault(h.Last["Entry"], vault));
                    return Envelope(0, new JsonArray(removed.Select(h => new JsonObject { ["ID"] = h.Last["ID"].DeepClone(), ["ConnectionID"] = h.Key, ["Name"] = h.Last["Entry"]["name"]?.DeepClone(), ["ModifiedUsername"] = h.Last["ModifiedUsername"].DeepClone() }).ToArray()));
                case ["POST ", "connection", "history", "delete"]:
                    return PurgeHistory(body, false);
                case ["POST ", "connection", "deleted-entries", "delete"]:
                    return PurgeHistory(body, true);
                case ["GET ", "connection", var entry, "credential-details"]:
                    return entries.TryGetValue(entry, out var credential) ? (HttpStatusCode.OK, "application/octet-stream", Encoding.UTF8.GetBytes((string)credential["data"] ?? string.Empty)) : (HttpStatusCode.NotFound, "text/plain", string.Empty);
                case ["GET ", "connection", var vault, "credentials-tree"]:
                    vault = vault == "user-vault" ? userID : vault;
                    return Envelope(0, new JsonObject { ["RepositoryID"] = vault, ["Children"] = Summaries(entries.Values.Where(e => InVault(e, vault) && (int?)e["connectionType"] == 10)) });
                case ["GET ", "v3", "entries"]:
                    var filters = request.QueryString.AllKeys.Where(k => k != null && k != "PageNumber" && k != "PageSize").ToArray();
                    var found = entries.Values.Where(e => filters.All(k => string.Equals(e[k]?.ToString(), request.QueryString[k], StringComparison.OrdinalIgnoreCase))).OrderBy(e => (string)e["name"]).ToArray();
                    int number = int.TryParse(request.QueryString["PageNumber"], out int n) ? n : 1, size = int.TryParse(request.QueryString["PageSize"], out int s) ? s : 0;
                    return number < 1 || size < 0
                        ? (HttpStatusCode.BadRequest, "text/plain", "The page does not exist.")
                        : Raw(new JsonObject { ["Data"] = Copies(size == 0 ? found : found.Skip((number - 1) * size).Take(size)), ["TotalCount"] = found.Length });

                case ["PUT ", "connection", "markasclosed", var entry]:
                    return Close(entry, user);
                case ["PUT ", "connection", "markasclosedrunnings", var entry]:
                    return Close(entry, null);
                case ["GET ", "connection", "openedconnection", var entry]:
                    return Envelope(0, Copies(Opened().Where(l => Same((string)l["connectionID"], entry))));
                case ["GET ", "connection", "openedconnections"]:
                    string openIn = request.QueryString["repositoryId"];
                    return Envelope(0, Copies(Opened().Where(l => openIn == null || entries.TryGetValue((string)l["connectionID"] ?? string.Empty, out var e) && InVault(e, openIn))));

                case ["GET ", "connection", "datasourceinfo"]:
                    return Envelope(0, new JsonObject { ["ConnectionCount"] = entries.Count, ["UserCount"] = users.Count });
                case ["GET ", "connection", "groupnames"]:
                    return Envelope(0, Names(entries.Values.Select(e => (string)e["group"])));
                case ["GET ", "connection", "machinenames"]:
                    return Envelope(0, Names(entries.Values.Select(e => Xml(e, "Url")?.Split(':')[0])));
                case ["GET ", "connection", "usernames"]:
                    return Envelope(0, Names(users.Keys));
                case ["GET ", "connection", "server-time", _]:
                    return Envelope(0, DateTime.UtcNow.ToString("o"));
                case ["GET ", "connection", "versions"]:
                    return Envelope(0, new JsonArray(entries.Values.Select(e => (string)e["repositoryID"] ?? Guid.Empty.ToString()).Distinct(StringComparer.OrdinalIgnoreCase).Order().Select(v => (JsonNode)Version(v)).ToArray()));
                case ["GET ", "security", "repositories", var vault, "version"]:
                    return Envelope(0, Version(vault));
                case ["GET ", "security", "repositories", var vault, "cachevalues"]:
                    return Envelope(0, Table("cache").GetOrAdd(vault, _ => new JsonObject { ["RepositoryID"] = vault, ["Version"] = Version(vault), ["ConnectionCount"] = entries.Values.Count(e => InVault(e, vault)) }).DeepClone());
                case ["POST ", "cache", "invalidate-element"]:
                    if (body?["elementToInvalidate"] is not JsonNode element)
                    {
                        return Envelope(5, null, "No element to invalidate.");
                    }

                    foreach (var cached in Table("cache").Keys.Where(k => element["repositoryID"] == null || Same(k, (string)element["repositoryID"])))
                    {
                        Table("cache").TryRemove(cached, out _);
                    }

                    return Envelope(0);

                case ["POST ", "global", "entry-template"]:
                    return entries.ContainsKey((string)body["id"]) ? Envelope(1, null, "The template already exists.") : SaveEntry(body.AsObject(), user);
                case ["PUT ", "global", "entry-template"]:
                    return entries.ContainsKey((string)body["id"]) ? SaveEntry(body.AsObject(), user) : Envelope(6, null, "The template does not exist.");
                case ["DELETE ", "global", "entry-template", var template]:
                    return entries.TryRemove(template, out _) ? Envelope(0) : Envelope(6, null, "The template does not exist.");

                case ["PUT ", "connections", "partial", "save"]:
                    string partialID = (string)body["id"];
                    var sensitive = body["sensitiveData"];
                    body.AsObject().Remove("sensitiveData");
                    if (Table("sensitive").TryGetValue(partialID, out var former) && sensitive?.ToJsonString() != former.ToJsonString())
                    {
                        var passwords = Table("passwordhistory").GetOrAdd(partialID, _ => new JsonArray()).AsArray();
                        lock (passwords)
                        {
                            passwords.Add(former.DeepClone());
                        }
                    }

                    if (sensitive == null)
                    {
                        Table("sensitive").TryRemove(partialID, out _);
                    }
                    else
                    {
                        Table("sensitive")[partialID] = sensitive.DeepClone();
                    }

                    partials[partialID] = body.AsObject();
                    return Envelope(0, body.DeepClone());
                case ["POST ", "connections", "partial", var partial, "sensitive-data"]:
                    return !partials.ContainsKey(partial) ? Envelope(6, null, "The entry does not exist.")
                        : Table("sensitive").TryGetValue(partial, out var secret) ? Envelope(0, secret.ToJsonString()) : Envelope(8, null, "The entry has no sensitive data.");
                case ["GET ", "connections", "partial", var partial, "password-history"]:
                    return partials.ContainsKey(partial) ? Envelope(0, (Table("passwordhistory").GetValueOrDefault(partial) ?? new JsonArray()).ToJsonString()) : Envelope(6, null, "The entry does not exist.");
                case ["GET ", "connections", "partial", var partial, "sub-connections"]:
                    return partials.ContainsKey(partial) ? Envelope(0, Copies(partials.Values.Where(p => Same((string)p["parentID"], partial)))) : Envelope(6, null, "The entry does not exist.");
                case ["GET ", "connections", "partial", "tree", var vault]:
                    return Envelope(0, new JsonObject { ["RepositoryID"] = vault, ["Children"] = Summaries(partials.Values.Where(p => InVault(p, vault))) });

                case ["GET ", "custom-images", var image] when image != "all":
                    return images.TryGetValue(image, out var kept) ? Envelope(0, kept.DeepClone()) : Envelope(6, null, "The image does not exist.");

                case ["PUT ", "data-source-settings", "entity"]:
                    if (Table("settings").TryGetValue("settings", out var replaced))
                    {
                        var settingsHistory = Table("settingshistory");
                        lock (settingsHistory)
                        {
                            int next = settingsHistory.Count + 1;
                            settingsHistory[next.ToString()] = new JsonObject { ["ID"] = next, ["ModifiedUserName"] = user, ["ModifiedDate"] = DateTime.UtcNow, ["Settings"] = replaced.DeepClone() };
                        }
                    }

                    Table("settings")["settings"] = body["settings"].DeepClone();
                    return Envelope(0);
                case ["POST ", "data-source-settings", "entity"]:
                    return rights[user].Administrator ? Envelope(0, new JsonObject { ["Settings"] = Table("settings").GetValueOrDefault("settings")?.DeepClone() }) : Envelope(3, null, "Only an administrator reads the settings whole.");
                case ["POST ", "data-source-settings", "entity-safe"]:
                    return Envelope(0, new JsonObject { ["Settings"] = Table("settings").GetValueOrDefault("settings")?.DeepClone() });
                case ["GET ", "data-source-settings", "permissions"]:
                    return Envelope(0, Table("settings").GetValueOrDefault("permissions")?.DeepClone());
                case ["PUT ", "data-source-settings", "permissions"]:
                    if (!rights[user].Administrator)
                    {
                        return Envelope(3, null, "Only an administrator sets the permissions.");
                    }

                    Table("settings")["permissions"] = body.DeepClone();
                    return Envelope(0);
                case ["GET ", "data-source-settings", "history"]:
                    return Envelope(0, new JsonArray(Table("settingshistory").Values.OrderBy(h => (int)h["ID"]).Select(h => new JsonObject { ["ID"] = h["ID"].DeepClone(), ["ModifiedUserName"] = h["ModifiedUserName"].DeepClone(), ["ModifiedDate"] = h["ModifiedDate"].DeepClone() }).ToArray()));
                case ["GET ", "data-source-settings", "history", var version]:
                    return Table("settingshistory").TryGetValue(version, out var settings) ? Envelope(0, settings["Settings"].ToJsonString()) : Envelope(6, null, "The version does not exist.");
                case ["GET ", "data-source-settings", var entry, "entry-sensitive"]:
                    return entries.TryGetValue(entry, out var whole) ? Envelope(0, whole.DeepClone()) : Envelope(6, null, "The entry does not exist.");

                case ["PUT ", "accessrequest", "lock", var asked]:
                    return Lock(accessRequests, asked, user, true);
                case ["PUT ", "accessrequest", "unlock", var asked]:
                    return Lock(accessRequests, asked, user, false);
                case ["PUT ", "accessrequest", "status", var asked, var status]:
                    if (HeldByOther(accessRequests, asked, user) is { } refused)
                    {
                        return refused;
                    }

                    if (!int.TryParse(status, out int value) || value < 0 || value > 3)
                    {
                        return Envelope(5, null, "The status does not exist.");
                    }

                    accessRequests[asked]["status"] = value;
                    return Envelope(0);
                case ["PUT ", "accessrequest", "approve" or "deny"]:
                    return HeldByOther(accessRequests, (string)body["id"], user);
                case ["PATCH ", "repository-access-request", var asked]:
                    bool locking = body["Locked"] is JsonNode locked && (bool)locked;
                    if (HeldByOther(vaultRequests, asked, locking ? (string)body["LockedBy"] : userID) is { } taken)
                    {
                        return taken;
                    }

                    if (body["Locked"] == null)
                    {
                        return null;
                    }

                    vaultRequests[asked]["LockedBy"] = locking ? body["LockedBy"]?.DeepClone() : null;
                    return Envelope(0);
            }

            return null;
        }

        /// <summary>Whether an entry (or partial entry) is in the vault; an entry with no vault is in the empty one.</summary>
        private static bool InVault(JsonNode entry, string vault)
        {
            return Same((string)entry["repositoryID"] ?? Guid.Empty.ToString(), vault);
        }

        private static bool Same(string id, string other)
        {
            return string.Equals(id, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>A field of the entry itself, read from the XML it travels in.</summary>
        private static string Xml(JsonNode entry, string name)
        {
            return entry["data"] is JsonNode data && ((string)data).TrimStart().StartsWith('<') ? XElement.Parse((string)data).Element(name)?.Value : null;
        }

        private static JsonArray Copies(IEnumerable<JsonNode> items)
        {
            return new JsonArray(items.Select(i => i.DeepClone()).ToArray());
        }

        private static JsonArray Summaries(IEnumerable<JsonNode> items)
        {
            return new JsonArray(items.Select(i => (JsonNode)new JsonObject { ["ID"] = i["id"]?.DeepClone(), ["Name"] = i["name"]?.DeepClone(), ["Group"] = i["group"]?.DeepClone(), ["ConnectionType"] = i["connectionType"]?.DeepClone() }).ToArray());
        }

        /// <summary>The distinct names given, sorted, leaving out empty ones.</summary>
        private static JsonArray Names(IEnumerable<string> names)
        {
            return new JsonArray(names.Where(n => !string.IsNullOrEmpty(n)).Distinct(StringComparer.OrdinalIgnoreCase).Order().Select(n => (JsonNode)n).ToArray());
        }

        /// <summary>The version of a vault: the first eight bytes of a hash of its entries, in base64 (as the client reads bytes).</summary>
        private string Version(string vault)
        {
            string content = string.Concat(entries.Values.Where(e => InVault(e, vault)).OrderBy(e => (string)e["id"]).Select(e => e.ToJsonString()));
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(content)).AsSpan(0, 8));
        }

        /// <summary>The log lines of the sessions opened and not marked closed.</summary>
        private IEnumerable<JsonNode> Opened()
        {
            return Table("logs").Values.Where(l => (string)l["action"] == "Opened" && l["closed"] == null);
        }

        /// <summary>Marks closed the open sessions of an entry: the user's, or everyone's when the user is null.</summary>
        private (HttpStatusCode, string, object) Close(string entry, string user)
        {
            var open = Opened().Where(l => Same((string)l["connectionID"], entry) && (user == null || (string)l["userName"] == user)).ToArray();
            foreach (var line in open)
            {
                Table("logs")[(string)line["id"]] = Set(line, "closed", true);
            }

            return open.Length > 0 ? Envelope(0) : Envelope(6, null, "The entry has no open session.");
        }

        /// <summary>Removes the saved versions of live entries, or of deleted ones, that the body selects by entry, version number and date (saved by then); a field left null selects all.</summary>
        private (HttpStatusCode, string, object) PurgeHistory(JsonNode body, bool deleted)
        {
            string entry = (string)body["ConnectionID"];
            int? number = (int?)body["HistoryID"];
            DateTime? date = (DateTime?)body["ModifiedDate"];
            int removed = 0;
            foreach (var (id, versions) in history.Where(h => entries.ContainsKey(h.Key) != deleted && (entry == null || Same(h.Key, entry))))
            {
                lock (versions)
                {
                    removed += versions.RemoveAll(v => (number == null || (int)v["ID"] == number) && (date == null || (DateTime)v["ModifiedDate"] <= date));
                }
            }

            return removed > 0 ? Envelope(0) : Envelope(6, null, "No version matches.");
        }

        /// <summary>Null when the request exists and no one but the holder has it locked; else the refusal.</summary>
        private static (HttpStatusCode, string, object)? HeldByOther(ConcurrentDictionary<string, JsonObject> requests, string id, string holder)
        {
            if (id == null || !requests.TryGetValue(id, out var asked))
            {
                return Envelope(6, null, "The request does not exist.");
            }

            string locker = (string)asked["LockedBy"];
            return locker == null || Same(locker, holder) ? null : Envelope(1, null, $"The request is locked by {locker}.");
        }

        /// <summary>Locks a request for the user, or unlocks it, unless another user has it locked.</summary>
        private static (HttpStatusCode, string, object) Lock(ConcurrentDictionary<string, JsonObject> requests, string id, string user, bool locking)
        {
            if (HeldByOther(requests, id, user) is { } refused)
            {
                return refused;
            }

            requests[id]["LockedBy"] = locking ? user : null;
            return Envelope(0);
        }
    }
}
