// Stand-in for the Android host: java.net.URL and HttpURLConnection, a GET request made with HttpClient.
namespace Java.Net
{
    public enum HttpStatus
    {
        /// <summary>
        /// Only 200 is named, unlike Android's full enum; other statuses stay bare numbers.
        /// </summary>
        Ok = 200,
    }

    public class URL : Java.Lang.Object
    {
        private readonly System.Uri uri;

        public URL(string spec)
        {
            uri = new System.Uri(spec);
        }

        public HttpURLConnection OpenConnection() => new HttpURLConnection(uri);

        public override string ToString() => uri.ToString();
    }

    public class HttpURLConnection : Java.Lang.Object
    {
        private readonly System.Uri url;
        private readonly Dictionary<string, string> requestProperties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private HttpStatus? responseCode;

        internal HttpURLConnection(System.Uri url)
        {
            this.url = url;
        }

        /// <summary>
        /// Milliseconds allowed to open the connection; 0 waits without limit.
        /// </summary>
        public int ConnectTimeout { get; set; }

        public HttpStatus ResponseCode
        {
            get
            {
                Connect();
                return responseCode.Value;
            }
        }

        public void SetRequestProperty(string key, string value) => requestProperties[key] = value;

        /// <summary>
        /// Sends the GET request, following redirects, and keeps the status of the answer.
        /// </summary>
        public void Connect()
        {
            if (responseCode != null)
            {
                return;
            }

            var handler = new SocketsHttpHandler();
            // A negative timeout means no limit here, where Java throws IllegalArgumentException.
            if (ConnectTimeout > 0)
            {
                handler.ConnectTimeout = TimeSpan.FromMilliseconds(ConnectTimeout);
            }

            using var client = new HttpClient(handler);
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            foreach (var property in requestProperties)
            {
                request.Headers.TryAddWithoutValidation(property.Key, property.Value);
            }

            // Failures throw HttpRequestException, not Java's IOException.
            using var response = client.Send(request, HttpCompletionOption.ResponseHeadersRead);
            responseCode = (HttpStatus)(int)response.StatusCode;
        }
    }
}
