// Part of the stand-in for the product's server (see RdmsServer.cs): the routes of privileged access (PAM), gateways and recordings.
using System.Net;
using System.Text.Json.Nodes;

namespace Daldevel.Servers
{
    public partial class RdmsServer
    {
        /// <summary>Answers the routes of privileged access (PAM), gateways and recordings; null for any other route.</summary>
        private (HttpStatusCode, string, object)? AnswerPam(HttpListenerRequest request, string[] segments, JsonNode body, byte[] raw, string user)
        {
            return null;
        }
    }
}
