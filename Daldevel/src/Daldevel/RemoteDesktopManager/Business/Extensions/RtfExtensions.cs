namespace Daldevel.RemoteDesktopManager.Business.Extensions
{
    public static class RtfExtensions
    {
        /// <summary>
        /// The plain text of an RTF document; see <see cref="RtfHelper.ToText"/>.
        /// </summary>
        public static string ToText(this string rtf) => RtfHelper.ToText(rtf);
    }
}
