namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// File filters for the open and save panels, as lists of extensions without the dot, in the
    /// same form as the descriptors' Filter and ImportFilter lists.
    /// </summary>
    public static class FilterConsts
    {
        /// <summary>
        /// Any file, used when no document type gives its own filter.
        /// </summary>
        public static readonly string[] ALL_FILES_FILTER = { "*" };

        /// <summary>
        /// Option files (.cfg).
        /// </summary>
        public static readonly string[] CFG_FILTER = { "cfg" };
    }
}
