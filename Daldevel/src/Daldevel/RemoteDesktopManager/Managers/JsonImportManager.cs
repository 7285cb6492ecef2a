using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Recognises JSON content among the import formats.
    /// </summary>
    public static class JsonImportManager
    {
        /// <summary>
        /// Whether the text is a JSON object or array.
        /// </summary>
        public static bool IsJson(string content)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                return false;
            }

            content = content.Trim();
            if (!(content.StartsWith("{", StringComparison.Ordinal) && content.EndsWith("}", StringComparison.Ordinal))
                && !(content.StartsWith("[", StringComparison.Ordinal) && content.EndsWith("]", StringComparison.Ordinal)))
            {
                return false;
            }

            try
            {
                JToken.Parse(content);
                return true;
            }
            catch (JsonReaderException)
            {
                return false;
            }
        }
    }
}
