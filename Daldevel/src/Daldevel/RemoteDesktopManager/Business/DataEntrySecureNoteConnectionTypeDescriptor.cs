/*
 * Secure note kind. It exports ClearTextSecureNote only; the entry's SecureNote and SecureNoteRtf
 * fields are not among its columns.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: secure note.
    /// </summary>
    public class DataEntrySecureNoteConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.SecureNote;

        protected override string[] CsvColumns => new[] { "ClearTextSecureNote" };
    }
}
