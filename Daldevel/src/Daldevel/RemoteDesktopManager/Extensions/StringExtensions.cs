/*
 * Turns stored text into entry kinds through one shared generic parser, and into a Guid through
 * StringUtils.
 */
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Extensions
{
    /// <summary>
    /// Reads the entry kinds and identifiers that are stored as text. A name that matches no member
    /// (case ignored) gives the kind's default member.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Passes the text straight to StringUtils.ToGuid.
        /// </summary>
        public static Guid ToGuid(this string value) => StringUtils.ToGuid(value);

        public static ContactConnectionType ToContactConnectionType(this string value) => ToEnum<ContactConnectionType>(value);

        public static CredentialResolverConnectionType ToCredentialResolverConnectionType(this string value) => ToEnum<CredentialResolverConnectionType>(value);

        public static DataEntryConnectionType ToDataEntryConnectionType(this string value) => ToEnum<DataEntryConnectionType>(value);

        public static DocumentConnectionType ToDocumentConnectionType(this string value) => ToEnum<DocumentConnectionType>(value);

        public static GroupConnectionType ToGroupConnectionType(this string value) => ToEnum<GroupConnectionType>(value);

        public static SessionToolConnectionType ToSessionToolConnectionType(this string value) => ToEnum<SessionToolConnectionType>(value);

        public static SyncConnectionType ToSyncConnectionType(this string value) => ToEnum<SyncConnectionType>(value);

        public static VPNApplication ToVPNApplication(this string value) => ToEnum<VPNApplication>(value);

        /// <summary>
        /// Enum.TryParse with ignoreCase true also accepts a number such as "7", giving that value
        /// even when no member has it, and a comma list of names, giving their values ORed; null,
        /// empty or unmatched text gives default(T), the value 0.
        /// </summary>
        private static T ToEnum<T>(string value) where T : struct, Enum
        {
            return Enum.TryParse(value, true, out T result) ? result : default;
        }
    }
}
