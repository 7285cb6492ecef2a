/*
 * Declares the video document kind, the file extensions it accepts and that it supports embedded
 * display.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: videos.
    /// </summary>
    public class VideoDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Video;

        /// <summary>
        /// Each read builds a new array; extensions carry no leading dot.
        /// </summary>
        public override string[] Filter => new[] { "mp4", "m4v", "mov", "avi", "wmv", "mkv", "webm", "mpg", "mpeg" };

        public override bool SupportEmbedded => true;
    }
}
