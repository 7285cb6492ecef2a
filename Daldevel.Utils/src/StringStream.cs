using System.Text;

namespace Daldevel.Utils
{
    /// <summary>
    /// A readable stream over the UTF-8 bytes of a text, for APIs that take a Stream.
    /// </summary>
    public class StringStream : MemoryStream
    {
        public StringStream(string value)
            : base(Encoding.UTF8.GetBytes(value ?? string.Empty), false)
        {
        }
    }
}
