/*
 * Describes presentation files as a document kind, recognised by eight extensions.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: presentations.
    /// </summary>
    public class PowerPointDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.PowerPoint;

        /// <summary>
        /// Covers binary, OpenXML, template, show and OpenDocument forms; a new array is built on
        /// every read.
        /// </summary>
        public override string[] Filter => new[] { "pptx", "ppt", "pptm", "ppsx", "pps", "potx", "pot", "odp" };
    }
}
