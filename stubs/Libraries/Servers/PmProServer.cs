// Stand-in for a Password Manager Pro server's REST API (restapi/json/v1, AUTHTOKEN header), serving the account passwords a test gives it.
using System.Net;

namespace Daldevel.Servers
{
    public class PmProServer : StandInServer
    {
        public string AuthToken { get; set; }

        /// <summary>Passwords by "resource\account"; an account's IDs are its resource's and its own position in the list.</summary>
        public List<(string Resource, string Account, string Password)> Accounts { get; } = new List<(string, string, string)>();

        protected override (HttpStatusCode Status, object Body) Answer(HttpListenerRequest request)
        {
            if (request.Headers["AUTHTOKEN"] != AuthToken)
            {
                return Result("Failed", "User validation failed.", null);
            }

            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            if (path.Length == 5 && path[4] == "getResourceIdAccountId")
            {
                int index = Accounts.FindIndex(a => a.Resource == request.QueryString["RESOURCENAME"] && a.Account == request.QueryString["ACCOUNTNAME"]);
                // The IDs here are "R" or "A" followed by the account's position in the list,
                // unlike the numeric IDs the real server gives.
                return index < 0
                    ? Result("Failed", "Resource or account not found.", null)
                    : Result("Success", "Resource ID and account ID fetched successfully.", new { RESOURCEID = "R" + index, ACCOUNTID = "A" + index });
            }

            if (path.Length == 8 && path[7] == "password" && path[4] == "R" + path[6].TrimStart('A') && int.TryParse(path[6].TrimStart('A'), out int id) && id < Accounts.Count)
            {
                return Result("Success", "Password fetched successfully.", new { PASSWORD = Accounts[id].Password });
            }

            return Result("Failed", "Resource or account not found.", null);
        }

        private static (HttpStatusCode, object) Result(string status, string message, object details)
        {
            return (HttpStatusCode.OK, new { operation = new { name = "GET", result = new { status, message }, Details = details } });
        }
    }
}
