// Stand-in for a Hudu server's REST API v1 (companies and asset passwords, x-api-key header, paged), serving the records a test gives it.
using System.Net;

namespace Daldevel.Servers
{
    public class HuduServer : StandInServer
    {
        public string ApiKey { get; set; }

        /// <summary>Company names by ID.</summary>
        public List<(int ID, string Name)> Companies { get; } = new List<(int, string)>();

        public List<(int ID, int CompanyID, string Name, string UserName, string Password)> Passwords { get; } = new List<(int, int, string, string, string)>();

        protected override (HttpStatusCode Status, object Body) Answer(HttpListenerRequest request)
        {
            if (request.Headers["x-api-key"] != ApiKey)
            {
                return (HttpStatusCode.Unauthorized, new { error = "Invalid API key." });
            }

            var query = request.QueryString;
            int size = int.TryParse(query["page_size"], out int s) ? s : 25;
            int skip = ((int.TryParse(query["page"], out int p) ? p : 1) - 1) * size;
            // Only company_id filters here, and this stub ignores Hudu's other filters, such as
            // name.
            var passwords = Passwords.Where(x => query["company_id"] == null || x.CompanyID.ToString() == query["company_id"]).Select(ToJson);

            string path = request.Url.AbsolutePath;
            if (path == "/api/v1/companies")
            {
                return (HttpStatusCode.OK, new { companies = Companies.Skip(skip).Take(size).Select(c => new { id = c.ID, name = c.Name }) });
            }

            if (path == "/api/v1/asset_passwords")
            {
                return (HttpStatusCode.OK, new { asset_passwords = passwords.Skip(skip).Take(size) });
            }

            var item = Passwords.FirstOrDefault(x => path == "/api/v1/asset_passwords/" + x.ID);
            return item.Name == null ? (HttpStatusCode.NotFound, new { error = "Record not found." }) : (HttpStatusCode.OK, new { asset_password = ToJson(item) });
        }

        /// <summary>
        /// This stub gives only these five fields, while Hudu's asset passwords also carry others,
        /// such as a description.
        /// </summary>
        private static object ToJson((int ID, int CompanyID, string Name, string UserName, string Password) x)
        {
            return new { id = x.ID, company_id = x.CompanyID, name = x.Name, username = x.UserName, password = x.Password };
        }
    }
}
