/*
 * Choices for copying, importing and exporting entries; members without explicit numbers count
 * from 0 in order, so inserting one renumbers every member after it.
 */
namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// PasteSkipAll is 0 and so the default value; Duplicate is 11.
    /// </summary>
    public enum DuplicateAction
    {
        PasteSkipAll,
        PasteOverwriteAll,
        PasteGenerateNewIDAll,
        Cancel,
        Skip,
        Paste,
        PasteGenerateNewID,
        SkipAll,
        OverwriteAll,
        DuplicateAll,
        Overwrite,
        Duplicate
    }

    public enum DuplicateEntrySuffixMethod
    {
        Suffix
    }

    public enum HtmlExportMode
    {
        Interactive,

        /// <summary>
        /// A page written to a file: hidden values are encrypted with the export password.
        /// </summary>
        File
    }

    public enum ImportCreationSource
    {
        CSV
    }

    public enum ImportMode
    {
        Paste,
        Import
    }

    /// <summary>
    /// Csv and CSV are one value, 0; the others keep fixed numbers 1 to 6.
    /// </summary>
    public enum LogConnectionExportedFormat
    {
        Csv = 0,
        CSV = Csv,
        XmlEncrypted = 1,
        RDMX = 2,
        RDMJson = 3,
        RDX = 4,
        Html = 5,
        Rdm = 6
    }

    public enum LogConnectionType
    {
        Online,
        EveryConnect
    }

    public enum MissingRightsAction
    {
        Skip
    }

    public enum PrivateAttachmentType
    {
        Default,
        Handbook
    }

    public enum PrivateKeyType
    {
        PrivateKeyTypeEncryptedFile,
        File,
        Link,
        PrivateVaultSearch
    }

    public enum RDMExportVersion
    {
        RDM2021AndLater,
        Legacy,
        V2,
        V1
    }

    /// <summary>
    /// None is 0, the value a default SerializationFormat holds.
    /// </summary>
    public enum SerializationFormat
    {
        None,
        Xml,
        Json,
        JsonCompatibility
    }
}
