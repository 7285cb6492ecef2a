namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Document kind: dial-up phone books.
    /// </summary>
    public class PhonebookDocumentTypeDescriptor : DocumentTypeDescriptor
    {
        public override DocumentConnectionType ConnectionType => DocumentConnectionType.Phonebook;

        public override string[] Filter => new[] { "pbk" };
    }
}
