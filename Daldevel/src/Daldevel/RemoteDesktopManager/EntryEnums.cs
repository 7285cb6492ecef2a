/*
 * Entry setting kinds; in DocumentDataMode three names share the value 0, so a zero value may
 * print as any of them.
 */
namespace Daldevel.RemoteDesktopManager
{
    public enum DocumentDataMode
    {
        EmbeddedInConnection = 0,
        Embedded = EmbeddedInConnection,
        EmbeddedDocument = EmbeddedInConnection,
        StoredInPrivateCache = 1,
        Hyperlink = 2,
        ResourceFileStorage = 3,
        RemoteFileStorage = 4,
        Both = 5
    }

    public enum PamResetPasswordFrequencyUnit
    {
        Days,
        Hours,
        Minutes
    }
}
