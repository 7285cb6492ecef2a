// Stand-in for a CyberArk Central Credential Provider (GET AIMWebService/api/Accounts), serving the accounts a test gives it to one application ID.
using System.Net;

namespace Daldevel.Servers
{
    public class CyberArkAimServer : StandInServer
    {
        public string AppID { get; set; }

        public List<(string Safe, string Object, string UserName, string Address, string Content)> Accounts { get; } = new List<(string, string, string, string, string)>();

        protected override (HttpStatusCode Status, object Body) Answer(HttpListenerRequest request)
        {
            var query = new System.Collections.Specialized.NameValueCollection(request.QueryString);
            // A free query ("Safe=A;Object=B") stands for the fields it names.
            foreach (var pair in (query["Query"] ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split('=', 2);
                query[parts[0].Trim()] = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            }

            if (request.Url.AbsolutePath != "/AIMWebService/api/Accounts" || query["AppID"] != AppID)
            {
                return (HttpStatusCode.Forbidden, new { ErrorCode = "APPAP306E", ErrorMsg = "Failed to verify application authentication data." });
            }

            // When several accounts fit the query, the first one in the list answers, whereas the
            // real provider refuses a query that matches more than one password object.
            foreach (var account in Accounts)
            {
                if ((query["Safe"] ?? account.Safe) == account.Safe && (query["Object"] ?? account.Object) == account.Object
                    && (query["UserName"] ?? account.UserName) == account.UserName && (query["Address"] ?? account.Address) == account.Address)
                {
                    return (HttpStatusCode.OK, new { account.Content, account.UserName, account.Address, account.Safe, Folder = "Root", Name = account.Object });
                }
            }

            return (HttpStatusCode.NotFound, new { ErrorCode = "APPAP004E", ErrorMsg = "Password object matching query was not found." });
        }
    }
}
