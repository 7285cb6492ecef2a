namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Folder helpers for the application's own files.
    /// </summary>
    public static class DirectoryUtils
    {
        /// <summary>
        /// Creates the folder (and its parents) when missing and returns it unchanged.
        /// </summary>
        public static string EnsureDirectory(string directory)
        {
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            return directory;
        }
    }
}
