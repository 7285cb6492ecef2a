using System.Reflection;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>Reads the files built into the application as manifest resources.</summary>
    public static class ManifestManager
    {
        /// <summary>The resource's text (UTF-8 unless it has a byte-order mark); a missing resource throws FileNotFoundException.</summary>
        public static string GetText(string resourceName)
        {
            using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName)
                ?? throw new FileNotFoundException($"The resource {resourceName} is not built into the application.", resourceName);
            using var reader = new StreamReader(stream, System.Text.Encoding.UTF8, true);
            return reader.ReadToEnd();
        }
    }
}
