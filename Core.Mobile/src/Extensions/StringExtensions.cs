namespace Core.Mobile.Extensions
{
    /// <summary>
    /// String helpers that return null instead of throwing.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Same as C# Substring, except safe in case string is empty/null.
        /// Also it doesn't throw when outside bounds which avoids the need for
        /// the caller to do any checks.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static string SafeNullableSubstring(this string source, int startIndex, int length)
        {
            if (string.IsNullOrEmpty(source))
            {
                return null;
            }

            if (startIndex < 0 || startIndex >= source.Length)
            {
                return null;
            }

            if (startIndex + length > source.Length)
            {
                return null;
            }

            return source.Substring(startIndex, length);
        }
    }
}
