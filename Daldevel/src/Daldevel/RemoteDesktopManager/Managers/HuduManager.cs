using Daldevel.RemoteDesktopManager.Business;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reads companies and passwords from a Hudu server's REST API (v1), signing each request
    /// with the API key in the x-api-key header.
    /// </summary>
    public static class HuduManager
    {
        private const int PageSize = 100;

        /// <summary>Adds the companies from the page on (GET api/v1/companies) to the list, following the pages to the last one.</summary>
        public static List<HuduCompany> GetCompanies(string server, string apiKey, List<HuduCompany> companies, int pageNumber)
        {
            companies ??= new List<HuduCompany>();
            var page = GetPage(server, apiKey, $"api/v1/companies?page={pageNumber}&page_size={PageSize}", "companies");
            companies.AddRange(page.Select(c => new HuduCompany { ID = (string)c["id"], Name = (string)c["name"] }));
            return page.Count < PageSize ? companies : GetCompanies(server, apiKey, companies, pageNumber + 1);
        }

        /// <summary>Reads the credential's password (GET api/v1/asset_passwords/{id}) into it; false when the server has none.</summary>
        public static bool GetPassword(string server, string apiKey, HuduCredential credential)
        {
            ArgumentNullException.ThrowIfNull(credential);
            JToken json;
            try
            {
                json = WebApiHelper.GetJson(WebApiHelper.Combine(server, "api/v1/asset_passwords/" + Uri.EscapeDataString(credential.ID ?? string.Empty)), ("x-api-key", apiKey));
            }
            catch (System.Net.Http.HttpRequestException ex) when (ex.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                return false;
            }

            var item = json?["asset_password"] as JObject ?? json as JObject;
            if (item?["password"] == null)
            {
                return false;
            }

            Fill(credential, item);
            return true;
        }

        /// <summary>Adds the company's passwords from the page on (GET api/v1/asset_passwords) to the list, following the pages.</summary>
        public static List<HuduCredential> GetPasswords(string server, string apiKey, string companyID, int page, List<HuduCredential> credentials)
        {
            credentials ??= new List<HuduCredential>();
            string path = $"api/v1/asset_passwords?page={page}&page_size={PageSize}";
            if (!string.IsNullOrEmpty(companyID))
            {
                path += "&company_id=" + Uri.EscapeDataString(companyID);
            }

            var items = GetPage(server, apiKey, path, "asset_passwords");
            credentials.AddRange(items.Select(i => Fill(new HuduCredential(), i)));
            return items.Count < PageSize ? credentials : GetPasswords(server, apiKey, companyID, page + 1, credentials);
        }

        private static List<JObject> GetPage(string server, string apiKey, string path, string listName)
        {
            var json = WebApiHelper.GetJson(WebApiHelper.Combine(server, path), ("x-api-key", apiKey));
            return (json?[listName] as JArray ?? json as JArray ?? new JArray()).OfType<JObject>().ToList();
        }

        private static HuduCredential Fill(HuduCredential credential, JObject item)
        {
            credential.ID = (string)item["id"];
            credential.Name = (string)item["name"];
            credential.UserName = (string)item["username"];
            credential.Password = (string)item["password"];
            credential.Url = (string)item["url"];
            credential.Description = (string)item["description"];
            credential.CompanyID = (string)item["company_id"];
            return credential;
        }
    }
}
