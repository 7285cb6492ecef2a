/*
 * Exposes file and directory locations, plus helpers for file names, hashes and writing text, as a
 * service backed by the static FileManager. Apart from ServiceName and ForbiddenPasswordFileName,
 * each property reads a FileManager member on every access, and none of the properties carries a
 * JsonRpcName tag. The methods are tagged and forward their arguments unchanged. Paths, names and
 * file contents are therefore produced or written by FileManager, and nothing is cached here.
 * Optional parameters, such as a null data source or size 150, take their defaults at the call
 * site before reaching the manager.
 */
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class FileService : IFileService
{
    #region Public Properties

    /// <summary>
    /// Reads FileManager.ApplicationSupportDirectory, whose name differs from this property's.
    /// Follow that member when tracing where this path comes from.
    /// </summary>
    public string ApplicationDataDirectory => FileManager.ApplicationSupportDirectory;

    public string ApplicationDirectory => FileManager.ApplicationDirectory;

    public string ConnectionLogFileName => FileManager.ConnectionLogFileName;

    public string CurrentDataSourceDirectory => FileManager.CurrentDataSourceDirectory;

    public string CurrentFavoriteFolderListFileName => FileManager.CurrentFavoriteFolderListFileName;

    public string CurrentMruFileName => FileManager.CurrentMruFileName;

    public string CurrentOptionFileName => FileManager.CurrentOptionFileName;

    public string DbLogFileName => FileManager.DbLogFileName;

    public string DefaultConfigurationFileName => FileManager.DefaultConfigurationFileName;

    public string DataSourceDefaultDirectory => FileManager.DataSourceDefaultDirectory;

    public string ExecutablePath => FileManager.ExecutablePath;

    public string ForbiddenPasswordFileName => string.Empty;

    public string HtmlAssetPath => FileManager.HtmlAssetPath;

    public string LocalApplicationDirectory => FileManager.LocalApplicationDirectory;

    public string LogDebugFileName => FileManager.LogDebugFileName;

    public string LogFileName => FileManager.LogFileName;

    public string OfflineDataDirectory => FileManager.OfflineDataDirectory;

    /// <summary>
    /// A sequence of directories rather than one path, so callers must iterate it instead of
    /// treating it as a single location.
    /// </summary>
    public IEnumerable<string> RecordingDataDirectories => FileManager.RecordingDataDirectories;

    public string RepositoriesFileName => FileManager.RepositoriesFileName;

    public string ResourcesDirectory => FileManager.ResourcesDirectory;

    public string ServiceName => "FileService";

    public string TempDirectory => FileManager.TempDirectory;

    #endregion Public Properties

    #region Public Methods

    /// <summary>
    /// dataSource defaults to null, and the null is forwarded. Whatever a missing data source means
    /// is decided in FileManager, since this wrapper adds no fallback.
    /// </summary>
    [JsonRpcName("currentFavoriteRepositoryListFileName")]
    public string CurrentFavoriteRepositoryListFileName(BaseConnectionDataSource? dataSource = null)
    {
        return FileManager.CurrentFavoriteRepositoryListFileName(dataSource);
    }

    [JsonRpcName("getCurrentFavoriteFolderListFileName")]
    public string GetCurrentFavoriteFolderListFileName(BaseConnectionDataSource? dataSource = null)
    {
        return FileManager.GetCurrentFavoriteFolderListFileName(dataSource);
    }

    /// <summary>
    /// Unlike the favorite-list and offline-directory helpers, dataSource is required here, with no
    /// default.
    /// </summary>
    [JsonRpcName("getDataSourceDirectory")]
    public string GetDataSourceDirectory(BaseConnectionDataSource dataSource)
    {
        return FileManager.GetDataSourceDirectory(dataSource);
    }

    [JsonRpcName("getDataSourcesDirectory")]
    public string GetDataSourcesDirectory()
    {
        return FileManager.GetDataSourcesDirectory();
    }

    [JsonRpcName("getDirectoryName")]
    public string GetDirectoryName(string path)
    {
        return FileManager.GetDirectoryName(path);
    }

    /// <summary>
    /// The file is hashed inside FileManager. Any I/O exception raised there reaches the caller,
    /// because nothing is caught here.
    /// </summary>
    [JsonRpcName("getFileMD5Hash")]
    public string GetFileMD5Hash(string filename)
    {
        return FileManager.GetFileMD5Hash(filename);
    }

    [JsonRpcName("getFileName")]
    public string GetFileName(string path)
    {
        return FileManager.GetFileName(path, true);
    }

    /// <summary>
    /// The byte count is typed as decimal, so fractional or very large inputs pass through without
    /// integer overflow. The conversion itself and any rounding happen in FileManager.
    /// </summary>
    [JsonRpcName("getFileSizeInMB")]
    public decimal GetFileSizeInMB(decimal bytes)
    {
        return FileManager.GetFileSizeInMB(bytes);
    }

    [JsonRpcName("getFullPath")]
    public string GetFullPath(string fileName)
    {
        return FileManager.GetFullPath(fileName);
    }

    [JsonRpcName("getImageNameFromDefaultDirectory")]
    public string GetImageNameFromDefaultDirectory(string filename)
    {
        return FileManager.GetImageNameFromDefaultDirectory(filename);
    }

    [JsonRpcName("getLocalAppDataDataSourceDirectory")]
    public string GetLocalAppDataDataSourceDirectory(BaseConnectionDataSource dataSource)
    {
        return FileManager.GetLocalAppDataDataSourceDirectory(dataSource);
    }

    [JsonRpcName("getOfflineDataDirectory")]
    public string GetOfflineDataDirectory(BaseConnectionDataSource? dataSource = null)
    {
        return FileManager.GetOfflineDataDirectory(dataSource);
    }

    /// <summary>
    /// extension defaults to null and isMeta to false when omitted. All three values are forwarded
    /// as given.
    /// </summary>
    [JsonRpcName("getOfflineFileName")]
    public string GetOfflineFileName(ConnectionEngine engine, string? extension = null, bool isMeta = false)
    {
        return FileManager.GetOfflineFileName(engine, extension, isMeta);
    }

    [JsonRpcName("getOfflineDataFileNames")]
    public string[] GetOfflineDataFileNames()
    {
        return FileManager.GetOfflineDataFileNames();
    }

    [JsonRpcName("isRDMFile")]
    public bool IsRDMFile(string name)
    {
        return FileManager.IsRDMFile(name);
    }

    [JsonRpcName("isRDPConfigurationFile")]
    public bool IsRDPConfigurationFile(string name)
    {
        return FileManager.IsRDPConfigurationFile(name);
    }

    [JsonRpcName("isRDXFile")]
    public bool IsRDXFile(string fileName)
    {
        return FileManager.IsRDXFile(fileName);
    }

    [JsonRpcName("isVNCConfigurationFile")]
    public bool IsVNCConfigurationFile(string fileName)
    {
        return FileManager.IsVNCConfigurationFile(fileName);
    }

    /// <summary>
    /// If size is omitted, 150 is sent. Any other value, including zero or negative numbers, is
    /// forwarded unchecked.
    /// </summary>
    [JsonRpcName("reduceFileNameToSizeX")]
    public string ReduceFileNameToSizeX(string fileName, int size = 150)
    {
        return FileManager.ReduceFileNameToSizeX(fileName, size);
    }

    /// <summary>
    /// The name variant and the path variant below go to separate FileManager members under
    /// separate tags, so pick the one matching what the string holds.
    /// </summary>
    [JsonRpcName("replaceinvalidchars")]
    public string ReplaceInvalidChars(string fileName)
    {
        return FileManager.ReplaceInvalidChars(fileName);
    }

    [JsonRpcName("replaceinvalidpathchars")]
    public string ReplaceInvalidPathChars(string path)
    {
        return FileManager.ReplaceInvalidPathChars(path);
    }

    /// <summary>
    /// Returns nothing and catches nothing, so a failed write surfaces as an exception from
    /// FileManager.
    /// </summary>
    [JsonRpcName("writealltext")]
    public void WriteAllText(string fileName, string text)
    {
        FileManager.WriteAllText(fileName, text);
    }

    [JsonRpcName("getMIMEType")]
    public string GetMIMEType(string fileName)
    {
        return FileManager.GetMIMEType(fileName);
    }

    #endregion Public Methods
}
