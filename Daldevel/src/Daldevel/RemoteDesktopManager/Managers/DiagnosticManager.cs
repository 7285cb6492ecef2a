using System.Runtime.InteropServices;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;
using Build = global::Android.OS.Build;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Checks of the current data source and the report the user sends to support.
    /// </summary>
    public static class DiagnosticManager
    {
        /// <summary>
        /// The folders of the current data source whose path is shared with another folder (case is
        /// ignored), ordered by path; every folder of such a path is listed.
        /// </summary>
        public static IEnumerable<Connection> AnalyseDuplicateGroups()
        {
            return ConnectionManager.Connections
                .Where(c => c.ConnectionType == ConnectionType.Group)
                .GroupBy(GetGroupPath, StringComparer.OrdinalIgnoreCase)
                .Where(g => g.Count() > 1)
                .OrderBy(g => g.Key, StringComparer.OrdinalIgnoreCase)
                .SelectMany(g => g)
                .ToList();
        }

        /// <summary>
        /// A plain text report of the application, the device, the runtime and the current data
        /// source, with the duplicate folders found.
        /// </summary>
        public static string CreateDiagnosticReport()
        {
            var report = new StringBuilder();
            report.AppendLine("[Application]");
            report.AppendLine($"Name: {ApplicationManager.Descriptor.ApplicationName}");
            report.AppendLine($"Version: {SystemManager.AssemblyVersion}");
            report.AppendLine($"Culture: {System.Globalization.CultureInfo.CurrentUICulture.Name}");
            report.AppendLine();
            report.AppendLine("[Device]");
            report.AppendLine($"Device: {Build.Manufacturer} {Build.Model} ({Build.Brand})");
            report.AppendLine($"Android: {Build.VERSION.Release} (API {(int)Build.VERSION.SdkInt})");
            report.AppendLine($"System: {RuntimeInformation.OSDescription} {RuntimeInformation.OSArchitecture}");
            report.AppendLine($"Runtime: {RuntimeInformation.FrameworkDescription}");
            report.AppendLine();
            report.AppendLine("[Data source]");

            var dataSource = ConnectionManager.DataSource;
            if (dataSource == null)
            {
                report.AppendLine("None");
                return report.ToString();
            }

            report.AppendLine($"Name: {dataSource.Name}");
            report.AppendLine($"Type: {dataSource.DataSourceType}");
            report.AppendLine($"Offline: {dataSource.IsOffline}");
            report.AppendLine($"Entries: {ConnectionManager.Connections.Length}");

            var duplicates = AnalyseDuplicateGroups().ToList();
            report.AppendLine($"Duplicate folders: {duplicates.Count}");
            foreach (var group in duplicates)
            {
                report.AppendLine($"  {GetGroupPath(group)} ({group.ID})");
            }

            return report.ToString();
        }

        /// <summary>
        /// A folder's full path: its group path, or its name at the root.
        /// </summary>
        private static string GetGroupPath(Connection group)
        {
            return string.IsNullOrEmpty(group.Group) ? group.Name ?? string.Empty : group.Group;
        }
    }
}
