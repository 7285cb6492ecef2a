namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The application's local log: one line per record (time, kind, message) appended to the log
    /// files under the app's files folder. A file past 1 MB is kept as ".old" and started again.
    /// </summary>
    public static class LocalLogManager
    {
        private const long MaximumFileSize = 1024 * 1024;

        private static readonly object FileLock = new object();

        public static void InsertLog(LocalLogType logType, string logMessage)
        {
            Write(FileManager.LogFileName, logType.ToString(), logMessage);
        }

        /// <summary>
        /// Appends a record; continuation lines of a multi-line message are indented with a tab.
        /// </summary>
        public static void Write(string fileName, string kind, string message)
        {
            var text = (message ?? string.Empty).Replace("\r\n", "\n").Replace("\n", "\n\t");
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}\t{kind}\t{text}{Environment.NewLine}";

            lock (FileLock)
            {
                var file = new FileInfo(fileName);
                if (file.Exists && file.Length > MaximumFileSize)
                {
                    File.Move(fileName, fileName + ".old", true);
                }

                File.AppendAllText(fileName, line);
            }
        }
    }
}
