// Stand-in for the third-party Itenso.Rtf library (not served): RTF text to parse.
namespace Itenso.Rtf.Support
{
    public sealed class RtfSource : IRtfSource
    {
        public RtfSource(string rtf)
        {
            Reader = new StringReader(rtf ?? string.Empty);
        }

        public TextReader Reader { get; }
    }
}
