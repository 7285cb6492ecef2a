namespace Daldevel.Utils.Zip
{
    /// <summary>
    /// Keeps the Daldevel.Utils.Zip namespace in the assembly: some callers import it but use
    /// none of its members (zip files are made by Daldevel.Compression).
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
