// Stand-in for the maker's TeamPassManagement library: reads items from a TeamPass server's REST API.
using System.Text.Json;

namespace TeamPassManagement
{
    public static class TeamPassHelper
    {
        private static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public static string ApiKey { get; set; }

        /// <summary>
        /// The server's base address, for example "https://teampass.example".
        /// </summary>
        public static string Uri { get; set; }

        /// <summary>
        /// The items the server returns for the ID (GET api/index.php/read/items/{id}); an HTTP
        /// error throws HttpRequestException.
        /// </summary>
        public static async Task<List<TeamPassItem>> GetItemInformation(string id)
        {
            var address = Uri.TrimEnd('/') + "/api/index.php/read/items/" + System.Uri.EscapeDataString(id) + "?apikey=" + System.Uri.EscapeDataString(ApiKey ?? string.Empty);
            using var response = await Http.GetAsync(address);
            response.EnsureSuccessStatusCode();
            using var document = JsonDocument.Parse(await response.Content.ReadAsStringAsync());

            var items = new List<TeamPassItem>();
            var elements = document.RootElement.ValueKind == JsonValueKind.Array ? document.RootElement.EnumerateArray().ToList() : new List<JsonElement> { document.RootElement };
            foreach (var element in elements.Where(e => e.ValueKind == JsonValueKind.Object))
            {
                items.Add(new TeamPassItem
                {
                    Id = Text(element, "id"),
                    Label = Text(element, "label"),
                    Login = Text(element, "login"),
                    Password = Text(element, "pw"),
                    Url = Text(element, "url"),
                });
            }

            return items;
        }

        private static string Text(JsonElement element, string name)
        {
            return element.TryGetProperty(name, out var value) ? (value.ValueKind == JsonValueKind.String ? value.GetString() : value.ToString()) : null;
        }
    }

    public class TeamPassItem
    {
        public string Id { get; set; }

        public string Label { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public string Url { get; set; }
    }
}
