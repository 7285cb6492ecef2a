namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// A downloaded session recording: its file name and content.
    /// </summary>
    public class RecordingFileModel
    {
        public RecordingFileModel()
        {
        }

        /// <summary>
        /// A recording read whole into memory; its name comes from the file extension.
        /// </summary>
        public RecordingFileModel(byte[] content, string extension)
        {
            Content = new MemoryStream(content);
            FileName = $"Recording.{extension}";
        }

        public string FileName { get; set; }

        public Stream Content { get; set; }
    }
}
