// Stand-in for the Android host: android.net.Uri, parsed into its scheme and path as Android does.
namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string text;

        private Uri(string text)
        {
            this.text = text;
            int colon = text.IndexOf(':');
            int firstStop = text.IndexOfAny(new[] { '/', '?', '#' });
            if (colon > 0 && (firstStop < 0 || colon < firstStop))
            {
                Scheme = text.Substring(0, colon);
            }

            string schemeSpecific = Scheme == null ? text : text.Substring(colon + 1);
            int end = schemeSpecific.IndexOfAny(new[] { '?', '#' });
            string hierarchical = end < 0 ? schemeSpecific : schemeSpecific.Substring(0, end);
            if (hierarchical.StartsWith("//", StringComparison.Ordinal))
            {
                int slash = hierarchical.IndexOf('/', 2);
                hierarchical = slash < 0 ? string.Empty : hierarchical.Substring(slash);
            }

            // An opaque uri such as "mailto:a@b" has no path.
            if (Scheme == null || hierarchical.StartsWith("/", StringComparison.Ordinal) || schemeSpecific.StartsWith("//", StringComparison.Ordinal))
            {
                Path = System.Uri.UnescapeDataString(hierarchical);
            }
        }

        public string Scheme { get; }

        public string Path { get; }

        /// <summary>
        /// The path is split after it has been decoded, so an escaped slash (%2F) starts a new
        /// segment here, whereas Android splits the encoded path and decodes each segment.
        /// </summary>
        public string LastPathSegment => Path?.Split('/', StringSplitOptions.RemoveEmptyEntries).LastOrDefault();

        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        public override string ToString() => text;
    }
}
