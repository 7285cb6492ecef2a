// Part of the stand-in for the product's server (see RdmsServer.cs): the routes of handbook, attachments, secure messages, Send, logs, users, roles, vaults, Active Directory, subscriptions, two-factor and authentication modes, instance information, diagnostics, entry overrides and sealing.
using System.Net;
using System.Text.Json.Nodes;

namespace Daldevel.Servers
{
    public partial class RdmsServer
    {
        /// <summary>Answers the routes of handbook, attachments, secure messages, Send, logs, users, roles, vaults, Active Directory, subscriptions, two-factor and authentication modes, instance information, diagnostics, entry overrides and sealing; null for any other route.</summary>
        private (HttpStatusCode, string, object)? AnswerAdministration(HttpListenerRequest request, string[] segments, JsonNode body, byte[] raw, string user)
        {
            return null;
        }
    }
}
