using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Where the application keeps its files. Everything the user owns (settings, logs, offline
    /// copies, templates) lives under the app's files folder; what ships with the program
    /// (languages, default settings, HTML assets) lives beside the executable.
    /// </summary>
    public static class FileManager
    {
        /// <summary>
        /// Which settings file is the current one: the one in the app's own folder or the roaming
        /// copy. A missing current file is seeded from the other one.
        /// </summary>
        public enum OptionSourceEnum
        {
            LocalApplicationSettings,
            RoamingApplicationSettings
        }

        private const string BackupExtension = ".bak";

        public static OptionSourceEnum OptionSource { get; set; } = OptionSourceEnum.LocalApplicationSettings;

        #region Folders

        /// <summary>
        /// The app's private files folder given by the host.
        /// </summary>
        public static string ApplicationSupportDirectory => global::Android.App.Application.Context.FilesDir.AbsolutePath;

        public static string LocalApplicationSubDirectory => ApplicationManager.Descriptor.LocalApplicationSubDirectory;

        public static string LocalApplicationDirectory => DirectoryUtils.EnsureDirectory(LocalApplicationSubDirectory);

        /// <summary>
        /// The folder of the program's own files (satellite languages, default settings, assets).
        /// </summary>
        public static string ApplicationDirectory => AppContext.BaseDirectory;

        public static string ExecutablePath => Environment.ProcessPath ?? Path.Combine(ApplicationDirectory, ApplicationManager.Descriptor.ExecutableName);

        public static string TempDirectory => DirectoryUtils.EnsureDirectory(Path.Combine(LocalApplicationDirectory, "Temp"));

        public static string DefaultTypeTemplateDirectory => DirectoryUtils.EnsureDirectory(Path.Combine(LocalApplicationDirectory, "Templates"));

        public static string OfflineDataDirectory => Path.Combine(LocalApplicationDirectory, "Offline");

        public static string HtmlAssetPath => Path.Combine(ApplicationDirectory, "HtmlAssets");

        public static string ResourcesDirectory => Path.Combine(ApplicationDirectory, "Resources");

        public static IEnumerable<string> RecordingDataDirectories => new[] { Path.Combine(LocalApplicationDirectory, "Recordings") };

        public static string DataSourceDefaultDirectory => GetDataSourcesDirectory();

        public static string CurrentDataSourceDirectory => GetDataSourceDirectory(ConnectionManager.DataSource);

        #endregion

        #region Settings files

        /// <summary>
        /// The main settings file as named by the application descriptor (.cfg).
        /// </summary>
        public static string CurrentOptionFileName => OptionSource == OptionSourceEnum.RoamingApplicationSettings ? LocalRoamingOptionFileNameRaw : LocalOptionFileNameRaw;

        public static string CurrentOptionExtensionFileName => Path.Combine(LocalApplicationDirectory, ApplicationManager.Descriptor.OptionExtensionFileName);

        public static string CurrentOptionEncryptionFileName => Path.Combine(LocalApplicationDirectory, ApplicationManager.Descriptor.OptionEncryptionFileName);

        public static string CurrentOptionSensitiveFileName => Path.Combine(LocalApplicationDirectory, ApplicationManager.Descriptor.OptionSensitiveFileName);

        public static string BackupOptionFileName => CurrentOptionFileName + BackupExtension;

        public static string BackupOptionExtensionFileName => CurrentOptionExtensionFileName + BackupExtension;

        public static string BackupOptionEncryptionFileName => CurrentOptionEncryptionFileName + BackupExtension;

        public static string BackupOptionSensitiveFileName => CurrentOptionSensitiveFileName + BackupExtension;

        public static string LocalOptionFileNameRaw => Path.Combine(LocalApplicationDirectory, ApplicationManager.Descriptor.OptionFileName);

        public static string LocalRoamingOptionFileNameRaw => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ApplicationManager.Descriptor.ApplicationNameNoSpace, ApplicationManager.Descriptor.OptionFileName);

        /// <summary>
        /// A settings file placed beside the program, used to seed a missing current file.
        /// </summary>
        public static string RootOptionFileName => Path.Combine(ApplicationDirectory, ApplicationManager.Descriptor.OptionFileName);

        /// <summary>
        /// The settings shipped with the program for a first start.
        /// </summary>
        public static string DefaultConfigurationFileName => Path.Combine(ApplicationDirectory, "Default" + ApplicationManager.Descriptor.OptionFileName);

        #endregion

        #region Logs

        public static string LogFileName => Path.Combine(LogDirectory, "Application.log");

        public static string LogDebugFileName => Path.Combine(LogDirectory, "Debug.log");

        public static string DbLogFileName => Path.Combine(LogDirectory, "Database.log");

        /// <summary>
        /// The entries' activity log kept here when the data source keeps none.
        /// </summary>
        public static string ConnectionLogFileName => Path.Combine(LogDirectory, "Connection.log");

        private static string LogDirectory => DirectoryUtils.EnsureDirectory(Path.Combine(LocalApplicationDirectory, "Logs"));

        #endregion

        #region Data source files

        public static string CurrentMruFileName => Path.Combine(CurrentDataSourceDirectory, "Mru.xml");

        public static string RepositoriesFileName => Path.Combine(CurrentDataSourceDirectory, "Repositories.xml");

        public static string CurrentFavoriteFolderListFileName => GetCurrentFavoriteFolderListFileName();

        public static string GetDataSourcesDirectory()
        {
            return DirectoryUtils.EnsureDirectory(Path.Combine(LocalApplicationDirectory, "DataSources"));
        }

        /// <summary>
        /// The folder of one data source's local files; the shared folder when there is none.
        /// </summary>
        public static string GetDataSourceDirectory(BaseConnectionDataSource dataSource)
        {
            return dataSource == null ? GetDataSourcesDirectory() : DirectoryUtils.EnsureDirectory(Path.Combine(GetDataSourcesDirectory(), dataSource.ID.ToString()));
        }

        /// <summary>
        /// The app's data folder is already local to the device, so this is the data source's folder.
        /// </summary>
        public static string GetLocalAppDataDataSourceDirectory(BaseConnectionDataSource dataSource)
        {
            return GetDataSourceDirectory(dataSource);
        }

        public static string GetCurrentFavoriteFolderListFileName(BaseConnectionDataSource dataSource = null)
        {
            return Path.Combine(GetDataSourceDirectory(dataSource ?? ConnectionManager.DataSource), "FavoriteFolders.xml");
        }

        public static string CurrentFavoriteRepositoryListFileName(BaseConnectionDataSource dataSource = null)
        {
            return Path.Combine(GetDataSourceDirectory(dataSource ?? ConnectionManager.DataSource), "FavoriteRepositories.xml");
        }

        public static string GetOfflineDataDirectory(BaseConnectionDataSource dataSource = null)
        {
            return dataSource == null ? OfflineDataDirectory : Path.Combine(OfflineDataDirectory, dataSource.ID.ToString());
        }

        /// <summary>
        /// The offline copy of one vault, in its data source's offline folder (deleting that
        /// folder drops every vault of the source). isMeta names the companion file holding the
        /// user's security; null when there is no engine.
        /// </summary>
        public static string GetOfflineFileName(ConnectionEngine engine, string extension = null, bool isMeta = false)
        {
            if (engine?.DataSource == null)
            {
                return null;
            }

            var vault = string.IsNullOrEmpty(engine.RepositoryID) ? "Default" : engine.RepositoryID;
            if (engine.IsPrivate)
            {
                vault = "Private";
            }

            return Path.Combine(GetOfflineDataDirectory(engine.DataSource), vault + (isMeta ? ".meta" : string.Empty) + (extension ?? ".xml"));
        }

        public static string[] GetOfflineDataFileNames()
        {
            return Directory.Exists(OfflineDataDirectory) ? Directory.GetFiles(OfflineDataDirectory, "*", SearchOption.AllDirectories) : Array.Empty<string>();
        }

        #endregion

        #region File names

        public static bool IsRDPConfigurationFile(string name) => HasExtension(name, ".rdp");

        public static bool IsVNCConfigurationFile(string fileName) => HasExtension(fileName, ".vnc");

        public static bool IsRDMFile(string name) => HasExtension(name, ".rdm");

        public static bool IsRDXFile(string fileName) => HasExtension(fileName, ".rdx");

        /// <summary>
        /// A relative name is taken from the app's files folder.
        /// </summary>
        public static string GetFullPath(string fileName)
        {
            return Path.GetFullPath(fileName, LocalApplicationDirectory);
        }

        public static string GetDirectoryName(string path)
        {
            return Path.GetDirectoryName(path) ?? string.Empty;
        }

        public static string GetFileName(string path, bool withExtension)
        {
            return withExtension ? Path.GetFileName(path) : Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// An image of the program's image folder is named by its file name alone; any other path
        /// is kept whole.
        /// </summary>
        public static string GetImageNameFromDefaultDirectory(string filename)
        {
            var imageDirectory = Path.Combine(ApplicationDirectory, "Images");
            return string.Equals(GetDirectoryName(Path.GetFullPath(filename, imageDirectory)), Path.GetFullPath(imageDirectory), StringComparison.OrdinalIgnoreCase)
                ? Path.GetFileName(filename)
                : filename;
        }

        /// <summary>
        /// Shortens the name part so the whole file name holds at most size characters, keeping
        /// the extension.
        /// </summary>
        public static string ReduceFileNameToSizeX(string fileName, int size = 150)
        {
            if (string.IsNullOrEmpty(fileName) || fileName.Length <= size)
            {
                return fileName;
            }

            var extension = Path.GetExtension(fileName);
            var name = fileName.Substring(0, fileName.Length - extension.Length);
            return name.Substring(0, Math.Max(0, size - extension.Length)) + extension;
        }

        /// <summary>
        /// Replaces each character a file name may not hold on any platform with '_'.
        /// </summary>
        public static string ReplaceInvalidChars(string fileName)
        {
            return Replace(fileName, Path.GetInvalidFileNameChars().Concat("<>:\"/\\|?*"));
        }

        public static string ReplaceInvalidPathChars(string path)
        {
            return Replace(path, Path.GetInvalidPathChars().Concat("<>\"|?*"));
        }

        public static string GetMIMEType(string fileName)
        {
            switch (Path.GetExtension(fileName)?.ToLowerInvariant())
            {
                case ".txt": case ".log": return "text/plain";
                case ".htm": case ".html": return "text/html";
                case ".xml": case ".rdm": case ".rdx": return "text/xml";
                case ".csv": return "text/csv";
                case ".json": return "application/json";
                case ".pdf": return "application/pdf";
                case ".zip": return "application/zip";
                case ".rtf": return "application/rtf";
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".gif": return "image/gif";
                case ".svg": return "image/svg+xml";
                case ".doc": return "application/msword";
                case ".docx": return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                case ".xls": return "application/vnd.ms-excel";
                case ".xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                default: return "application/octet-stream";
            }
        }

        #endregion

        #region Content

        /// <summary>
        /// Lowercase hexadecimal MD5 of the file's bytes; empty when the file does not exist.
        /// </summary>
        public static string GetFileMD5Hash(string filename)
        {
            if (!File.Exists(filename))
            {
                return string.Empty;
            }

            using (var stream = File.OpenRead(filename))
            {
                return Convert.ToHexString(MD5.HashData(stream)).ToLowerInvariant();
            }
        }

        public static decimal GetFileSizeInMB(decimal bytes)
        {
            return Math.Round(bytes / (1024m * 1024m), 2);
        }

        /// <summary>
        /// Writes the text, creating the folder first.
        /// </summary>
        public static void WriteAllText(string fileName, string text)
        {
            DirectoryUtils.EnsureDirectory(GetDirectoryName(GetFullPath(fileName)));
            File.WriteAllText(GetFullPath(fileName), text);
        }

        #endregion

        #region Private

        private static bool HasExtension(string name, string extension)
        {
            return string.Equals(Path.GetExtension(name), extension, StringComparison.OrdinalIgnoreCase);
        }

        private static string Replace(string value, IEnumerable<char> invalid)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            var set = new HashSet<char>(invalid);
            return new string(value.Select(c => set.Contains(c) ? '_' : c).ToArray());
        }

        #endregion
    }
}
