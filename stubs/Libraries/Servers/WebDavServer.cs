// Stand-in for a WebDAV server (the WebDAV data source's file store): PUT, GET, PROPFIND and MKCOL on files and folders kept in memory.
using System.Collections.Concurrent;
using System.Net;
using System.Xml.Linq;

namespace Daldevel.Servers
{
    public class WebDavServer : StandInServer
    {
        private static readonly XNamespace Dav = "DAV:";

        private readonly ConcurrentDictionary<string, (byte[] Content, DateTime Modified)> files = new ConcurrentDictionary<string, (byte[], DateTime)>();
        private readonly ConcurrentDictionary<string, bool> folders = new ConcurrentDictionary<string, bool>(new[] { KeyValuePair.Create("/", true) });

        /// <summary>The user and password every request must carry (basic authentication); none when null.</summary>
        public NetworkCredential Credential { get; set; }

        protected override (HttpStatusCode Status, object Body) Answer(HttpListenerRequest request)
        {
            if (Credential != null && !IsAuthorized(request.Headers["Authorization"]))
            {
                // The 401 carries no WWW-Authenticate challenge, which HTTP requires with a 401.
                return (HttpStatusCode.Unauthorized, new { });
            }

            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            string folder = path.TrimEnd('/') is var trimmed && trimmed.Length > 0 ? trimmed.Substring(0, trimmed.LastIndexOf('/') + 1) : "/";
            switch (request.HttpMethod)
            {
                case "PUT":
                    if (!folders.ContainsKey(folder))
                    {
                        return (HttpStatusCode.Conflict, new { });
                    }

                    using (var content = new MemoryStream())
                    {
                        request.InputStream.CopyTo(content);
                        bool created = !files.ContainsKey(path);
                        files[path] = (content.ToArray(), DateTime.UtcNow);
                        return (created ? HttpStatusCode.Created : HttpStatusCode.NoContent, Array.Empty<byte>());
                    }

                case "GET":
                    return files.TryGetValue(path, out var file) ? (HttpStatusCode.OK, file.Content) : (HttpStatusCode.NotFound, new { });
                case "MKCOL":
                    return !folders.ContainsKey(folder) ? (HttpStatusCode.Conflict, new { })
                        : folders.TryAdd(path.TrimEnd('/') + "/", true) ? (HttpStatusCode.Created, Array.Empty<byte>()) : (HttpStatusCode.MethodNotAllowed, new { });
                case "PROPFIND":
                    // Only a Depth of 0 is told apart; a missing or infinity Depth lists just one
                    // level of children here, where WebDAV takes a missing Depth as infinity.
                    return Find(path, request.Headers["Depth"] != "0");
                default:
                    // DELETE, COPY, MOVE and OPTIONS fall here, though WebDAV defines them.
                    return (HttpStatusCode.MethodNotAllowed, new { });
            }
        }

        private bool IsAuthorized(string header)
        {
            string expected = "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Credential.UserName + ":" + Credential.Password));
            return header == expected;
        }

        /// <summary>A multistatus of the file, or of the folder and (with children) what it holds.</summary>
        private (HttpStatusCode, object) Find(string path, bool children)
        {
            // The same properties answer whatever the PROPFIND body asks for, since the body is
            // never read.
            var responses = new List<XElement>();
            if (files.TryGetValue(path, out var file))
            {
                responses.Add(Response(path, false, file.Content.Length, file.Modified));
            }
            else if (folders.ContainsKey(path.TrimEnd('/') + "/"))
            {
                string folder = path.TrimEnd('/') + "/";
                responses.Add(Response(folder, true, 0, DateTime.UtcNow));
                if (children)
                {
                    responses.AddRange(files.Where(f => IsChild(folder, f.Key)).Select(f => Response(f.Key, false, f.Value.Content.Length, f.Value.Modified)));
                    responses.AddRange(folders.Keys.Where(f => f != folder && IsChild(folder, f.TrimEnd('/'))).Select(f => Response(f, true, 0, DateTime.UtcNow)));
                }
            }
            else
            {
                return (HttpStatusCode.NotFound, new { });
            }

            return ((HttpStatusCode)207, new XDocument(new XElement(Dav + "multistatus", new XAttribute(XNamespace.Xmlns + "d", Dav), responses)));
        }

        private static bool IsChild(string folder, string path)
        {
            return path.StartsWith(folder, StringComparison.Ordinal) && path.IndexOf('/', folder.Length) < 0 && path.Length > folder.Length;
        }

        private static XElement Response(string href, bool isFolder, long length, DateTime modified)
        {
            return new XElement(Dav + "response",
                new XElement(Dav + "href", Uri.EscapeUriString(href)),
                new XElement(Dav + "propstat",
                    new XElement(Dav + "prop",
                        new XElement(Dav + "resourcetype", isFolder ? new XElement(Dav + "collection") : null),
                        new XElement(Dav + "getcontentlength", length),
                        new XElement(Dav + "getlastmodified", modified.ToString("R"))),
                    new XElement(Dav + "status", "HTTP/1.1 200 OK")));
        }
    }
}
