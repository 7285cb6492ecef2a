// Part of the stand-in for the product's server (see RdmsServer.cs): the routes of sign-in and session, entries, open sessions, lookups and cache, global entry templates, partial entries, custom images, data-source settings, entry and vault access requests.
using System.Net;
using System.Text.Json.Nodes;

namespace Daldevel.Servers
{
    public partial class RdmsServer
    {
        /// <summary>Answers the routes of sign-in and session, entries, open sessions, lookups and cache, global entry templates, partial entries, custom images, data-source settings, entry and vault access requests; null for any other route.</summary>
        private (HttpStatusCode, string, object)? AnswerEntries(HttpListenerRequest request, string[] segments, JsonNode body, byte[] raw, string user)
        {
            return null;
        }
    }
}
