/*
 * Declares the file-system contract that is resolved from the service container. Read-only string
 * properties expose the application, data-source, offline, log, option, resource and temporary
 * locations. Methods derive per-data-source directories and offline file names, and test names for
 * configuration-file kinds. They also clean or shorten names, hash files, convert sizes, write
 * text and look up MIME types. Several data-source methods take an optional
 * BaseConnectionDataSource that defaults to null.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="FileService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IFileService : IService
    {
        string ApplicationDataDirectory { get; }
        string ApplicationDirectory { get; }
        string ConnectionLogFileName { get; }
        string CurrentDataSourceDirectory { get; }
        string CurrentFavoriteFolderListFileName { get; }
        string CurrentMruFileName { get; }
        string CurrentOptionFileName { get; }
        string DbLogFileName { get; }
        string DefaultConfigurationFileName { get; }
        string DataSourceDefaultDirectory { get; }
        string ExecutablePath { get; }
        string ForbiddenPasswordFileName { get; }
        string HtmlAssetPath { get; }
        string LocalApplicationDirectory { get; }
        string LogDebugFileName { get; }
        string LogFileName { get; }
        string OfflineDataDirectory { get; }
        /// <summary>
        /// This is the only location exposed as a sequence rather than a single string, so it can
        /// hold several directories.
        /// </summary>
        IEnumerable<string> RecordingDataDirectories { get; }
        string RepositoriesFileName { get; }
        string ResourcesDirectory { get; }
        string TempDirectory { get; }
        /// <summary>
        /// The favourite repository list is reached through this method, which takes an optional
        /// data source. The favourite folder list has both a parameterless property and a method
        /// that takes an optional data source.
        /// </summary>
        string CurrentFavoriteRepositoryListFileName(BaseConnectionDataSource? dataSource = null);
        string GetCurrentFavoriteFolderListFileName(BaseConnectionDataSource? dataSource = null);
        string GetDataSourceDirectory(BaseConnectionDataSource dataSource);
        string GetDataSourcesDirectory();
        string GetDirectoryName(string path);
        string GetFileMD5Hash(string filename);
        string GetFileName(string path);
        /// <summary>
        /// Both the input and the result are decimal, so the megabyte figure can carry a fractional
        /// part.
        /// </summary>
        decimal GetFileSizeInMB(decimal bytes);
        string GetFullPath(string fileName);
        string GetImageNameFromDefaultDirectory(string filename);
        string GetLocalAppDataDataSourceDirectory(BaseConnectionDataSource dataSource);
        string GetOfflineDataDirectory(BaseConnectionDataSource? dataSource = null);
        /// <summary>
        /// The file name is derived from a ConnectionEngine. The extension defaults to null and
        /// isMeta defaults to false.
        /// </summary>
        string GetOfflineFileName(ConnectionEngine engine, string? extension = null, bool isMeta = false);
        string[] GetOfflineDataFileNames();
        bool IsRDMFile(string name);
        bool IsRDPConfigurationFile(string name);
        bool IsRDXFile(string fileName);
        bool IsVNCConfigurationFile(string fileName);
        /// <summary>
        /// When size is omitted it is 150.
        /// </summary>
        string ReduceFileNameToSizeX(string fileName, int size = 150);
        string ReplaceInvalidChars(string fileName);
        string ReplaceInvalidPathChars(string path);
        void WriteAllText(string fileName, string text);
        string GetMIMEType(string fileName);
    }
}
