// Stand-in for the maker's Daldevel.Protocols library: a WebDAV client over HttpClient (PROPFIND, GET, PUT) whose transfers run as background tasks.
using System.Collections.Concurrent;
using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Xml.Linq;

namespace Daldevel.Protocols
{
    /// <summary>
    /// Connect, List, Download and Upload start a background task and return at once; the
    /// caller polls PeekTransferProgress and collects the result with GetCompletedTransfer.
    /// </summary>
    public class WebDavClient
    {
        private static readonly XNamespace Dav = "DAV:";

        private readonly ConcurrentDictionary<IntPtr, Transfer> transfers = new ConcurrentDictionary<IntPtr, Transfer>();
        private HttpClient http;
        private bool isConnected;
        private long lastTransferId;

        public event EventHandler Connected;

        public event EventHandler Disconnected;

        public CompletionCode DisconnectionReason { get; private set; } = CompletionCode.NotConnected;

        public string Host { get; set; }

        public SecretString Password { get; set; }

        public int Port { get; set; }

        public string User { get; set; }

        public bool UseSsl { get; set; }

        public void Abort(IntPtr taskId)
        {
            if (transfers.TryRemove(taskId, out var transfer))
            {
                transfer.Cancellation.Cancel();
            }
        }

        /// <summary>
        /// Starts checking the server root; Connected or Disconnected is raised when it answers.
        /// </summary>
        public CompletionCode Connect()
        {
            if (string.IsNullOrEmpty(Host))
            {
                return CompletionCode.ConnectionFailed;
            }

            http?.Dispose();
            http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
            if (!string.IsNullOrEmpty(User))
            {
                var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(User + ":" + Password?.Reveal()));
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentials);
            }

            Task.Run(async () =>
            {
                var code = await Send(HttpPropfind("/", 0), CancellationToken.None, null);
                if (code.Result == CompletionCode.Success)
                {
                    isConnected = true;
                    DisconnectionReason = CompletionCode.Success;
                    Connected?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    DisconnectionReason = code.Result;
                }
            });

            return CompletionCode.BusyConnecting;
        }

        /// <summary>
        /// Downloads the file into the buffer, up to the buffer's length.
        /// </summary>
        public IntPtr Download(string path, byte[] buffer)
        {
            return Start(token => Send(new HttpRequestMessage(HttpMethod.Get, ToUri(path)), token, async response =>
            {
                using var stream = await response.Content.ReadAsStreamAsync(token);
                int total = 0, read;
                while (total < buffer.Length && (read = await stream.ReadAsync(buffer.AsMemory(total), token)) > 0)
                {
                    total += read;
                }

                return new TransferResult(CompletionCode.Success);
            }));
        }

        public IDaldevelProtocolsResult GetCompletedTransfer(IntPtr taskId)
        {
            if (transfers.TryGetValue(taskId, out var transfer) && transfer.Task.IsCompleted)
            {
                transfers.TryRemove(taskId, out _);
                return transfer.Task.Result;
            }

            return null;
        }

        /// <summary>
        /// Lists a folder's children, or the file itself when the path names a file.
        /// </summary>
        public IntPtr List(string path)
        {
            return Start(token => Send(HttpPropfind(path, 1), token, async response =>
            {
                var document = XDocument.Parse(await response.Content.ReadAsStringAsync(token));
                var requested = ToUri(path).AbsolutePath.TrimEnd('/');
                var items = new List<IDaldevelProtocolsResultListItem>();
                foreach (var entry in document.Descendants(Dav + "response"))
                {
                    var href = Uri.UnescapeDataString(entry.Element(Dav + "href")?.Value ?? string.Empty);
                    var hrefPath = (Uri.TryCreate(href, UriKind.Absolute, out var absolute) ? absolute.AbsolutePath : href).TrimEnd('/');
                    var properties = entry.Descendants(Dav + "prop").FirstOrDefault();
                    bool isDirectory = properties?.Element(Dav + "resourcetype")?.Element(Dav + "collection") != null;
                    if (isDirectory && hrefPath == requested)
                    {
                        continue;
                    }

                    DateTime.TryParse(properties?.Element(Dav + "getlastmodified")?.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var modified);
                    long.TryParse(properties?.Element(Dav + "getcontentlength")?.Value, out var size);
                    items.Add(new ListItem(hrefPath.Substring(hrefPath.LastIndexOf('/') + 1), modified, size, isDirectory));
                }

                return new TransferResult(CompletionCode.Success, items);
            }));
        }

        /// <summary>
        /// Null for a transfer that is unknown, aborted or already collected.
        /// </summary>
        public ITransferProgress PeekTransferProgress(IntPtr taskId)
        {
            return transfers.TryGetValue(taskId, out var transfer) ? new FtpClient.TransferProgress { Completed = transfer.Task.IsCompleted } : null;
        }

        public IntPtr Upload(byte[] data, string path)
        {
            return Start(token => Send(new HttpRequestMessage(HttpMethod.Put, ToUri(path)) { Content = new ByteArrayContent(data) }, token, null));
        }

        private HttpRequestMessage HttpPropfind(string path, int depth)
        {
            var request = new HttpRequestMessage(new HttpMethod("PROPFIND"), ToUri(path))
            {
                Content = new StringContent("<?xml version=\"1.0\"?><d:propfind xmlns:d=\"DAV:\"><d:allprop/></d:propfind>", Encoding.UTF8, "application/xml"),
            };
            request.Headers.Add("Depth", depth.ToString(CultureInfo.InvariantCulture));
            return request;
        }

        private async Task<TransferResult> Send(HttpRequestMessage request, CancellationToken token, Func<HttpResponseMessage, Task<TransferResult>> onSuccess)
        {
            try
            {
                using var response = await http.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, token);
                if (response.IsSuccessStatusCode)
                {
                    return onSuccess == null ? new TransferResult(CompletionCode.Success) : await onSuccess(response);
                }

                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized:
                    case HttpStatusCode.Forbidden:
                        return new TransferResult(CompletionCode.AuthenticationFailed);
                    case HttpStatusCode.NotFound:
                    case HttpStatusCode.Conflict:
                        return new TransferResult(CompletionCode.RemoteFileNotFound);
                    default:
                        return new TransferResult(CompletionCode.UnknownError);
                }
            }
            catch (OperationCanceledException) when (token.IsCancellationRequested)
            {
                return new TransferResult(CompletionCode.Aborted);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                DisconnectionReason = CompletionCode.ConnectionFailed;
                if (isConnected)
                {
                    isConnected = false;
                    Disconnected?.Invoke(this, EventArgs.Empty);
                }

                return new TransferResult(CompletionCode.ConnectionFailed);
            }
            catch (System.Xml.XmlException)
            {
                return new TransferResult(CompletionCode.UnknownError);
            }
        }

        private IntPtr Start(Func<CancellationToken, Task<TransferResult>> work)
        {
            var id = new IntPtr(Interlocked.Increment(ref lastTransferId));
            var cancellation = new CancellationTokenSource();
            Task<TransferResult> task = http == null ? Task.FromResult(new TransferResult(CompletionCode.NotConnected)) : Task.Run(() => work(cancellation.Token));
            transfers[id] = new Transfer(task, cancellation);
            return id;
        }

        private Uri ToUri(string path)
        {
            var builder = new UriBuilder(UseSsl ? "https" : "http", Host, Port > 0 ? Port : -1, "/" + (path ?? string.Empty).TrimStart('/'));
            return builder.Uri;
        }

        private sealed record Transfer(Task<TransferResult> Task, CancellationTokenSource Cancellation);

        private sealed class ListItem : IDaldevelProtocolsResultListItem
        {
            public ListItem(string name, DateTime lastModified, long size, bool isDirectory)
            {
                Name = name;
                LastModified = lastModified;
                Size = size;
                IsDirectory = isDirectory;
            }

            public bool IsDirectory { get; }

            public DateTime LastModified { get; }

            public string Name { get; }

            public long Size { get; }
        }

        private sealed class TransferResult : IDaldevelProtocolsResult
        {
            private readonly IList<IDaldevelProtocolsResultListItem> list;

            public TransferResult(CompletionCode result, IList<IDaldevelProtocolsResultListItem> list = null)
            {
                Result = result;
                this.list = list ?? new List<IDaldevelProtocolsResultListItem>();
            }

            public CompletionCode Result { get; }

            public IList<IDaldevelProtocolsResultListItem> GetList() => list;
        }
    }
}
