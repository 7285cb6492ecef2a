namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// What the user chose to put in a vault export.
    /// </summary>
    public interface IExportModeResult
    {
        bool IncludeAttachments { get; }

        bool IncludeCredentials { get; }

        bool IncludeDocumentation { get; }

        bool IncludeFavorite { get; }

        bool RemoveAllFolders { get; }

        string MasterKey { get; }

        RDMExportVersion ExportFileVersion { get; }
    }
}
