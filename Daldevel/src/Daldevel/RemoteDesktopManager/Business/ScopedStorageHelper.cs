using AndroidUri = global::Android.Net.Uri;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Files named by Android URIs: "file:" URIs, "content:" URIs of a document provider and plain
    /// paths. Each maps to the file at the URI's path on this device.
    /// </summary>
    public static class ScopedStorageHelper
    {
        private static readonly string[] SharedStorageRoots = { "/storage/", "/sdcard/", "/mnt/sdcard/" };

        /// <summary>
        /// Whether the URI names an existing file. (The name keeps its historic spelling.)
        /// </summary>
        public static bool FileExits(this AndroidUri uri)
        {
            string path = GetLocalPath(uri);
            return path != null && File.Exists(path);
        }

        /// <summary>
        /// The file name: the last segment of the URI's path.
        /// </summary>
        public static string GetFileName(this AndroidUri uri)
        {
            string path = GetLocalPath(uri);
            return path != null ? Path.GetFileName(path) : uri?.LastPathSegment ?? string.Empty;
        }

        /// <summary>
        /// The file's bytes. With throwOnError false, a file that cannot be read gives null.
        /// </summary>
        public static byte[] ReadAllBytes(this AndroidUri uri, bool throwOnError = true)
        {
            try
            {
                return File.ReadAllBytes(GetExistingPath(uri));
            }
            catch (Exception) when (!throwOnError)
            {
                return null;
            }
        }

        /// <summary>
        /// The file's text; the encoding is taken from its byte order mark, else UTF-8.
        /// </summary>
        public static string ReadAllTextFromUri(this AndroidUri uri)
        {
            return File.ReadAllText(GetExistingPath(uri));
        }

        /// <summary>
        /// Replaces the file's content with the text in UTF-8.
        /// </summary>
        public static void WriteAllText(this AndroidUri uri, string text)
        {
            string path = GetLocalPath(uri) ?? throw new IOException("The location is not a file: " + uri);
            File.WriteAllText(path, text ?? string.Empty);
        }

        /// <summary>
        /// Whether the path or URI is inside the application's own files folder, which the app
        /// reads and writes directly.
        /// </summary>
        public static bool IsLocatedInPrivateStorage(this string pathOrUri)
        {
            string root = global::Android.App.Application.Context?.FilesDir?.AbsolutePath;
            return IsUnder(pathOrUri, root);
        }

        /// <summary>
        /// Whether the path or URI is in the device's shared storage (e.g. "/storage/emulated/0").
        /// </summary>
        public static bool IsLocatedInSharedStorage(this string pathOrUri)
        {
            string path = ToLocalPath(pathOrUri);
            return path != null && SharedStorageRoots.Any(root => path.StartsWith(root, StringComparison.Ordinal));
        }

        private static string GetExistingPath(AndroidUri uri)
        {
            string path = GetLocalPath(uri) ?? throw new FileNotFoundException("The location is not a file.", uri?.ToString());
            return File.Exists(path) ? path : throw new FileNotFoundException("The file does not exist.", path);
        }

        private static string GetLocalPath(AndroidUri uri)
        {
            if (uri == null)
            {
                return null;
            }

            if (uri.Scheme == null)
            {
                return uri.ToString();
            }

            bool isFile = string.Equals(uri.Scheme, "file", StringComparison.OrdinalIgnoreCase) || string.Equals(uri.Scheme, "content", StringComparison.OrdinalIgnoreCase);
            return isFile && !string.IsNullOrEmpty(uri.Path) ? uri.Path : null;
        }

        private static bool IsUnder(string pathOrUri, string root)
        {
            string path = ToLocalPath(pathOrUri);
            if (path == null || string.IsNullOrEmpty(root))
            {
                return false;
            }

            path = Path.GetFullPath(path);
            root = Path.TrimEndingDirectorySeparator(Path.GetFullPath(root));
            return path == root || path.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        }

        private static string ToLocalPath(string pathOrUri)
        {
            return string.IsNullOrEmpty(pathOrUri) ? null : GetLocalPath(AndroidUri.Parse(pathOrUri));
        }
    }
}
