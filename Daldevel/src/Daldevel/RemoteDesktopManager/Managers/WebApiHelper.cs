using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>Synchronous JSON GET requests to the web APIs of outside password servers.</summary>
    internal static class WebApiHelper
    {
        private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>
        /// The JSON the address answers. An answer that is not a success throws
        /// HttpRequestException carrying the status and the body the server sent.
        /// </summary>
        public static JToken GetJson(string url, params (string Name, string Value)[] headers)
        {
            return Task.Run(async () =>
            {
                using var request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Accept.ParseAdd("application/json");
                foreach (var (name, value) in headers)
                {
                    request.Headers.TryAddWithoutValidation(name, value);
                }

                using var response = await http.SendAsync(request).ConfigureAwait(false);
                string body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new HttpRequestException($"{(int)response.StatusCode} {response.ReasonPhrase}: {body}", null, response.StatusCode);
                }

                return string.IsNullOrWhiteSpace(body) ? JValue.CreateNull() : JToken.Parse(body);
            }).GetAwaiter().GetResult();
        }

        /// <summary>The server's base address with a path appended: "https://host/x/" + "/api" gives "https://host/x/api".</summary>
        public static string Combine(string server, string path)
        {
            if (string.IsNullOrWhiteSpace(server))
            {
                throw new ArgumentException("No server address is set.", nameof(server));
            }

            return server.Trim().TrimEnd('/') + "/" + path.TrimStart('/');
        }
    }
}
