using System.Reflection;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Finds the reports' Handlebars templates, partials and style sheets, which ship as embedded
    /// resources named "Daldevel.RemoteDesktopManager.Resources.Reports.Name.hbs".
    /// </summary>
    public static class ReportManager
    {
        public const string ReportResourcePrefix = "Daldevel.RemoteDesktopManager.Resources.Reports.";

        public const string PartialResourcePrefix = ReportResourcePrefix + "Partials.";

        /// <summary>
        /// The folder, in the application's files, where the user keeps extra CSS for a report
        /// ("ID.css").
        /// </summary>
        public const string ReportStylesFolderName = "ReportStyles";

        private static readonly Assembly ResourceAssembly = typeof(ReportManager).Assembly;

        /// <summary>
        /// The reports with a fixed ID.
        /// </summary>
        public static IReadOnlyList<ReportDescriptor> Reports { get; } = new[]
        {
            new ReportDescriptor(new Guid("{66079BB7-D174-4E0A-895B-CC9025F52975}"), "EntryOverview", ReportResourcePrefix + "EntryOverview.hbs")
        };

        /// <summary>
        /// A partial template by name: "Reports.Partials.Name.hbs", else "Reports.Name.hbs"; empty
        /// when there is neither.
        /// </summary>
        public static string GetHandlebarPartialTemplateByName(string partialName)
        {
            if (string.IsNullOrEmpty(partialName))
            {
                return string.Empty;
            }

            string content = GetResourceContent(PartialResourcePrefix + partialName + ".hbs");
            return content.Length > 0 ? content : GetResourceContent(ReportResourcePrefix + partialName + ".hbs");
        }

        /// <summary>
        /// The CSS the user added for the report, or an empty string.
        /// </summary>
        public static string GetOptionReportCSS(Guid reportID)
        {
            string filesDir = global::Android.App.Application.Context?.FilesDir?.AbsolutePath;
            if (string.IsNullOrEmpty(filesDir))
            {
                return string.Empty;
            }

            string path = Path.Combine(filesDir, ReportStylesFolderName, reportID.ToString("D") + ".css");
            return File.Exists(path) ? File.ReadAllText(path) : string.Empty;
        }

        public static ReportDescriptor GetReportDescriptor(Guid reportID)
        {
            return Reports.FirstOrDefault(r => r.ID == reportID);
        }

        /// <summary>
        /// The text of an embedded resource by its full name; an empty string when there is none.
        /// </summary>
        public static string GetResourceContent(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                return string.Empty;
            }

            using var stream = ResourceAssembly.GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                return string.Empty;
            }

            using var reader = new StreamReader(stream);
            return reader.ReadToEnd();
        }

        /// <summary>
        /// The bytes of an embedded resource by its full name; null when there is none.
        /// </summary>
        public static byte[] GetResourceBytes(string resourceName)
        {
            using var stream = string.IsNullOrEmpty(resourceName) ? null : ResourceAssembly.GetManifestResourceStream(resourceName);
            if (stream == null)
            {
                return null;
            }

            using var buffer = new MemoryStream();
            stream.CopyTo(buffer);
            return buffer.ToArray();
        }
    }
}
