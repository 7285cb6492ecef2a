namespace Daldevel.Utils.Threading
{
    /// <summary>
    /// Keeps the Daldevel.Utils.Threading namespace in the assembly: some callers import it but
    /// use none of its members.
    /// </summary>
    internal static class NamespaceDoc
    {
    }
}
