using System.Security;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How an entry overview is exported to HTML.
    /// </summary>
    public class HtmlExportParameters
    {
        public HtmlExportMode Mode { get; set; } = HtmlExportMode.Interactive;

        /// <summary>
        /// The password protecting hidden values of a page written to a file; null or empty for none.
        /// </summary>
        public SecureString Password { get; set; }

        /// <summary>
        /// Write the style sheet and fonts into the page instead of linking them.
        /// </summary>
        public bool EmbedAsset { get; set; }

        public bool IncludeConnectionPassword { get; set; }

        /// <summary>
        /// A password may be written without protection when no export password is given.
        /// </summary>
        public bool AllowUnencryptedPassword { get; set; }

        public bool IsIncludeCreationMetadata { get; set; }
    }
}
