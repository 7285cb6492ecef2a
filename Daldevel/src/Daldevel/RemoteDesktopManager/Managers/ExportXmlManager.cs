using System.Security;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Writes the elements of the plain XML export, one "&lt;Name&gt;value&lt;/Name&gt;" line each,
    /// with the value escaped.
    /// </summary>
    public static class ExportXmlManager
    {
        /// <summary>
        /// The element line, written even when the value is empty.
        /// </summary>
        public static string GetXmlNode(string name, string value)
        {
            return $"<{name}>{SecurityElement.Escape(value ?? string.Empty)}</{name}>{Environment.NewLine}";
        }

        /// <summary>
        /// Appends the element line only when the value is not empty.
        /// </summary>
        public static void AddXmlNode(StringBuilder xml, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                xml.Append(GetXmlNode(name, value));
            }
        }
    }
}
