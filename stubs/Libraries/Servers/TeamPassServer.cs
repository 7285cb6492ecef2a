// Stand-in for a TeamPass server's REST API (GET api/index.php/read/items/{id}?apikey=...), serving the items a test gives it.
using System.Net;

namespace Daldevel.Servers
{
    public class TeamPassServer : StandInServer
    {
        public string ApiKey { get; set; }

        /// <summary>Login and password by item ID.</summary>
        public Dictionary<string, (string Login, string Password)> Items { get; } = new Dictionary<string, (string, string)>();

        protected override (HttpStatusCode Status, object Body) Answer(HttpListenerRequest request)
        {
            const string Prefix = "/api/index.php/read/items/";
            if (request.QueryString["apikey"] != ApiKey)
            {
                return (HttpStatusCode.Unauthorized, new { err = "This API key does not exist." });
            }

            if (!request.Url.AbsolutePath.StartsWith(Prefix, StringComparison.Ordinal))
            {
                return (HttpStatusCode.NotFound, new { err = "Unknown request." });
            }

            string id = Uri.UnescapeDataString(request.Url.AbsolutePath.Substring(Prefix.Length));
            return (HttpStatusCode.OK, Items.TryGetValue(id, out var item)
                ? new object[] { new { id, label = "Item " + id, login = item.Login, pw = item.Password } }
                : Array.Empty<object>());
        }
    }
}
