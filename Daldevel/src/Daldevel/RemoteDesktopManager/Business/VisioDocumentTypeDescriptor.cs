/*
 * Declares the diagram document kind and the file extensions it accepts, leaving embedded support
 * to the base default.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: diagrams.
    /// </summary>
    public class VisioDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Visio;

        /// <summary>
        /// Each read builds a new array.
        /// </summary>
        public override string[] Filter => new[] { "vsdx", "vsd", "vssx", "vss", "vstx", "vst" };
    }
}
