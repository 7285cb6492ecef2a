using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace Daldevel.Utils
{
    /// <summary>
    /// String helpers; most can be called either as StringUtils.X(value) or as value.X().
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// True when both texts are equal ignoring case; two nulls are equal.
        /// </summary>
        public static bool AreCaseInsensitiveEquals(this string value, string other)
        {
            return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Counts how many times the character stands in the text; a null text holds none.
        /// </summary>
        public static int CharCount(string value, char character)
        {
            return value?.Count(c => c == character) ?? 0;
        }

        /// <summary>
        /// Joins the items with the separator; a null list gives an empty text.
        /// </summary>
        public static string Concat(IEnumerable<string> values, string separator)
        {
            return values == null ? string.Empty : string.Join(separator, values);
        }

        /// <summary>
        /// Reverse of EncodeBase64. A null or empty text gives an empty array.
        /// </summary>
        public static byte[] DecodeBase64(this string value)
        {
            return string.IsNullOrEmpty(value) ? Array.Empty<byte>() : Convert.FromBase64String(value);
        }

        /// <summary>
        /// The bytes as Base64 text; null bytes give an empty text.
        /// </summary>
        public static string EncodeBase64(this byte[] value)
        {
            return value == null ? string.Empty : Convert.ToBase64String(value);
        }

        /// <summary>
        /// Appends the ending unless the text already ends with it, e.g. ("https://host", "/")
        /// gives "https://host/". A null text gives the ending alone.
        /// </summary>
        public static string EnsureTraillingString(this string value, string ending)
        {
            value ??= string.Empty;

            if (string.IsNullOrEmpty(ending) || value.EndsWith(ending, StringComparison.Ordinal))
            {
                return value;
            }

            return value + ending;
        }

        /// <summary>
        /// The text before the first line break (\r or \n); a null text gives an empty text.
        /// </summary>
        public static string FirstLine(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            int index = value.IndexOfAny(new[] { '\r', '\n' });

            return index < 0 ? value : value.Substring(0, index);
        }

        /// <summary>
        /// Decodes UTF-8 bytes, skipping a leading byte-order mark. Null bytes give an empty text.
        /// </summary>
        public static string FromBytes(byte[] value)
        {
            if (value == null || value.Length == 0)
            {
                return string.Empty;
            }

            byte[] preamble = Encoding.UTF8.GetPreamble();
            int offset = value.AsSpan().StartsWith(preamble) ? preamble.Length : 0;

            return Encoding.UTF8.GetString(value, offset, value.Length - offset);
        }

        /// <summary>
        /// Copies the protected text back into a plain string; null when no text is held.
        /// </summary>
        public static string FromSecureString(this SecureString value)
        {
            if (value == null)
            {
                return null;
            }

            IntPtr pointer = IntPtr.Zero;

            try
            {
                pointer = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(pointer, value.Length);
            }
            finally
            {
                if (pointer != IntPtr.Zero)
                {
                    Marshal.ZeroFreeGlobalAllocUnicode(pointer);
                }
            }
        }

        /// <summary>
        /// Reads hexadecimal text such as "0AFF" into bytes; spaces and dashes between pairs are
        /// ignored and an empty text gives an empty array. Text that is not hexadecimal throws.
        /// </summary>
        public static byte[] HexStringToByteArray(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return Array.Empty<byte>();
            }

            return Convert.FromHexString(value.Replace(" ", string.Empty).Replace("-", string.Empty));
        }

        /// <summary>
        /// True when the text parses as a GUID, with or without braces.
        /// </summary>
        public static bool IsGuid(string value)
        {
            return Guid.TryParse(value, out _);
        }

        /// <summary>
        /// True for a null secure string or one holding no characters.
        /// </summary>
        public static bool IsNullOrEmpty(this SecureString value)
        {
            return value == null || value.Length == 0;
        }

        /// <summary>
        /// Null becomes an empty text; any other text is returned unchanged.
        /// </summary>
        public static string NullToEmpty(this string value)
        {
            return value ?? string.Empty;
        }

        /// <summary>
        /// Removes every double quote, so "\"C:\\app.exe\"" gives "C:\\app.exe".
        /// </summary>
        public static string RemoveQuotes(this string value)
        {
            return value?.Replace("\"", string.Empty) ?? string.Empty;
        }

        /// <summary>
        /// Removes the prefix from the start as many times as it repeats, so "ab" trimmed of "a"
        /// gives "b" and "aab" gives "b"; an empty prefix changes nothing.
        /// </summary>
        public static string TrimStart(this string value, string prefix)
        {
            if (value == null || string.IsNullOrEmpty(prefix))
            {
                return value;
            }

            while (value.StartsWith(prefix, StringComparison.Ordinal))
            {
                value = value.Substring(prefix.Length);
            }

            return value;
        }

        /// <summary>
        /// UTF-8 bytes of the text, without a byte-order mark; null gives an empty array.
        /// </summary>
        public static byte[] ToBytes(string value)
        {
            return value == null ? Array.Empty<byte>() : Encoding.UTF8.GetBytes(value);
        }

        /// <summary>
        /// Parses a GUID; text that is not one gives Guid.Empty.
        /// </summary>
        public static Guid ToGuid(this string value)
        {
            return Guid.TryParse(value, out Guid result) ? result : Guid.Empty;
        }

        /// <summary>
        /// Upper-cases the first letter of each word; words are split by spaces, dashes and
        /// underscores, which are kept. "last-used date" gives "Last-Used Date".
        /// </summary>
        public static string ToPascalCase(this string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var builder = new StringBuilder(value.Length);
            bool wordStart = true;

            foreach (char c in value)
            {
                builder.Append(wordStart ? char.ToUpper(c, CultureInfo.CurrentCulture) : c);
                wordStart = c == ' ' || c == '-' || c == '_';
            }

            return builder.ToString();
        }

        /// <summary>
        /// Copies the text into a SecureString; null gives an empty one.
        /// </summary>
        public static SecureString ToSecureString(this string value)
        {
            var result = new SecureString();

            foreach (char c in value ?? string.Empty)
            {
                result.AppendChar(c);
            }

            return result;
        }
    }
}
