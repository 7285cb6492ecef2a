// Stand-in for an S3 service (the S3 data source's file store): objects kept in memory by bucket and key, GET and PUT signed with AWS signature version 4 by a registered access key.
using System.Collections.Concurrent;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Daldevel.Servers
{
    public class S3Server : StandInServer
    {
        private readonly ConcurrentDictionary<string, string> keys = new ConcurrentDictionary<string, string>();
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, byte[]>> buckets = new ConcurrentDictionary<string, ConcurrentDictionary<string, byte[]>>();

        public void AddAccount(string accessKey, string secretKey)
        {
            keys[accessKey] = secretKey;
        }

        public void AddBucket(string name)
        {
            buckets.TryAdd(name, new ConcurrentDictionary<string, byte[]>());
        }

        protected override (HttpStatusCode Status, object Body) Answer(HttpListenerRequest request)
        {
            // Only a signature version 4 Authorization header is read; anything else, presigned
            // URLs with the signature in the query included, gets InvalidAccessKeyId, whereas S3
            // accepts presigned URLs.
            var match = Regex.Match(request.Headers["Authorization"] ?? string.Empty, @"^AWS4-HMAC-SHA256 Credential=([^/]+)/([^,]+), ?SignedHeaders=([^,]+), ?Signature=([0-9a-f]+)$");
            if (!match.Success || !keys.TryGetValue(match.Groups[1].Value, out string secret))
            {
                return Error(HttpStatusCode.Forbidden, "InvalidAccessKeyId", "The AWS access key ID you provided does not exist in our records.");
            }

            // The x-amz-date is never checked against the clock, so a signature of any age passes,
            // unlike S3, which refuses a request whose time is too far off.
            if (!CryptographicOperations.FixedTimeEquals(Encoding.ASCII.GetBytes(Sign(request, secret, match.Groups[2].Value, match.Groups[3].Value)), Encoding.ASCII.GetBytes(match.Groups[4].Value)))
            {
                return Error(HttpStatusCode.Forbidden, "SignatureDoesNotMatch", "The request signature we calculated does not match the signature you provided.");
            }

            string[] path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/').Split('/', 2);
            if (!buckets.TryGetValue(path[0], out var objects))
            {
                return Error(HttpStatusCode.NotFound, "NoSuchBucket", "The specified bucket does not exist.");
            }

            string key = path.Length > 1 ? path[1] : string.Empty;
            switch (request.HttpMethod)
            {
                case "GET":
                    // A GET on the bucket itself looks up the empty key instead of listing the
                    // bucket's objects as S3 does.
                    return objects.TryGetValue(key, out byte[] data) ? (HttpStatusCode.OK, data) : Error(HttpStatusCode.NotFound, "NoSuchKey", "The specified key does not exist.");
                case "PUT":
                    using (var body = new MemoryStream())
                    {
                        request.InputStream.CopyTo(body);
                        // Chunk signatures of a streaming body are not checked, unlike S3.
                        objects[key] = (request.Headers["x-amz-content-sha256"] ?? string.Empty).StartsWith("STREAMING-", StringComparison.Ordinal) ? Unchunk(body.ToArray()) : body.ToArray();
                        return (HttpStatusCode.OK, Array.Empty<byte>());
                    }

                default:
                    // DELETE and HEAD fall here, though S3 serves both.
                    return Error(HttpStatusCode.MethodNotAllowed, "MethodNotAllowed", "The specified method is not allowed against this resource.");
            }
        }

        private static (HttpStatusCode, object) Error(HttpStatusCode status, string code, string message)
        {
            return (status, new XDocument(new XElement("Error", new XElement("Code", code), new XElement("Message", message))));
        }

        /// <summary>The signature version 4 of the request: its canonical form hashed and signed with a key derived from the secret and the credential's scope.</summary>
        private static string Sign(HttpListenerRequest request, string secret, string scope, string signedHeaders)
        {
            string[] raw = request.RawUrl.Split('?', 2);
            string query = raw.Length > 1 ? string.Join("&", raw[1].Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Contains('=') ? p : p + "=").OrderBy(p => p, StringComparer.Ordinal)) : string.Empty;
            string headers = string.Concat(signedHeaders.Split(';').Select(h => h + ":" + (request.Headers[h] ?? string.Empty).Trim() + "\n"));
            string canonical = string.Join("\n", request.HttpMethod, raw[0], query, headers, signedHeaders, request.Headers["x-amz-content-sha256"]);
            string toSign = string.Join("\n", "AWS4-HMAC-SHA256", request.Headers["x-amz-date"], scope, Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(canonical))));

            byte[] signingKey = Encoding.UTF8.GetBytes("AWS4" + secret);
            foreach (string part in scope.Split('/'))
            {
                signingKey = HMACSHA256.HashData(signingKey, Encoding.UTF8.GetBytes(part));
            }

            return Convert.ToHexStringLower(HMACSHA256.HashData(signingKey, Encoding.UTF8.GetBytes(toSign)));
        }

        /// <summary>The data of an aws-chunked body: chunks of "size;chunk-signature=...\r\n data \r\n" up to the empty one.</summary>
        private static byte[] Unchunk(byte[] body)
        {
            using var data = new MemoryStream();
            int position = 0;
            while (position < body.Length)
            {
                int end = Array.IndexOf(body, (byte)'\n', position);
                int size = Convert.ToInt32(Encoding.ASCII.GetString(body, position, end - position).Split(';')[0].Trim(), 16);
                if (size == 0)
                {
                    break;
                }

                data.Write(body, end + 1, size);
                position = end + 1 + size + 2;
            }

            return data.ToArray();
        }
    }
}
