// Stand-in for the maker's Daldevel.Cryptography library: the byte and Base64 helpers around the ciphers.
using System.Text;

namespace Daldevel.Cryptography
{
    public static class Utils
    {
        /// <summary>
        /// The bytes of a Base64 string, or null when the text is empty or not Base64.
        /// </summary>
        public static byte[] DecodeFromBase64(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }

            var buffer = new byte[text.Length];
            return Convert.TryFromBase64String(text, buffer, out int written) ? buffer.AsSpan(0, written).ToArray() : null;
        }

        public static string EncodeToBase64String(this byte[] data) => data == null ? null : Convert.ToBase64String(data);

        public static byte[] StringToUtf8ByteArray(string text) => text == null ? null : Encoding.UTF8.GetBytes(text);
    }
}
