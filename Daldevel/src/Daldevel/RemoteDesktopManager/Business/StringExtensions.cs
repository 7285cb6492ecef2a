namespace Daldevel.RemoteDesktopManager.Business
{
    public static class StringExtensions
    {
        /// <summary>
        /// Gives every line the CRLF ending that XML values keep. A value that already holds a CRLF,
        /// or has no line break, is returned unchanged; otherwise "a\nb\rc" becomes "a\r\nb\r\nc".
        /// </summary>
        public static string ReplaceXmlLine(this string value)
        {
            if (string.IsNullOrEmpty(value) || value.Contains("\r\n") || (!value.Contains('\r') && !value.Contains('\n')))
            {
                return value;
            }

            return value.Replace("\r", "\n").Replace("\n", "\r\n");
        }
    }
}
