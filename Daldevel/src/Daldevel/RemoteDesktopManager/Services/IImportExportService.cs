using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// UI-facing part of <see cref="ImportExportService"/> (imports that may prompt or show progress),
    /// registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IImportExportService : IService
    {
        string ExportToRDMString(Connection[] connections, ConnectionExportSettings connectionExportSettings, bool showWaitProgress = true);
        ImportResult ImportFromRDMFile(string currentGroup, string fileName, Business.ImportParameter parameters = null);
        ImportResult ImportFromRDMFile(string currentGroup, RDMExport export, bool callBeforeImportFromFile = true, Business.ImportParameter parameters = null);
        void ImportOrLinkFiles(IEnumerable<string> fileNames, bool silent, string currentGroup);
    }
}
