using System.Xml;
using System.Xml.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Reads file backups: an XML envelope &lt;FileExportBackup&gt; whose &lt;ProtectedData&gt;
    /// element holds the master-key protected export.
    /// </summary>
    public static class FileExportBackupManager
    {
        public const string RootElementName = "FileExportBackup";

        public const string ProtectedDataElementName = "ProtectedData";

        public static bool IsFileBackup(string content)
        {
            return Parse(content)?.Root?.Name.LocalName == RootElementName;
        }

        /// <summary>
        /// The protected data of a file backup; null when the content is not one.
        /// </summary>
        public static string GetProtectedDataFromXml(string content)
        {
            var root = Parse(content)?.Root;
            if (root == null || root.Name.LocalName != RootElementName)
            {
                return null;
            }

            return root.Elements().FirstOrDefault(e => e.Name.LocalName == ProtectedDataElementName)?.Value.Trim();
        }

        private static XDocument Parse(string content)
        {
            if (string.IsNullOrWhiteSpace(content) || !content.TrimStart().StartsWith("<", StringComparison.Ordinal))
            {
                return null;
            }

            try
            {
                return XDocument.Parse(content);
            }
            catch (XmlException)
            {
                return null;
            }
        }
    }
}
