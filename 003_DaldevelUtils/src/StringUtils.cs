namespace Daldevel.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// Counts how many times the character stands in the text; a null text holds none.
        /// </summary>
        public static int CharCount(string value, char character)
        {
            return value?.Count(c => c == character) ?? 0;
        }
    }
}
