namespace Daldevel.Utils.Exceptions
{
    /// <summary>
    /// Keeps the Daldevel.Utils.Exceptions namespace in the assembly: some callers import it but
    /// use none of its members (XmlDeserializationException is in Daldevel.Utils, where its
    /// callers look for it).
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
