// Stand-in for the maker's Daldevel.Protocols library: the result of a finished transfer and its listing.
namespace Daldevel.Protocols
{
    public interface IDaldevelProtocolsResult
    {
        CompletionCode Result { get; }

        /// <summary>
        /// The items a listing found; empty for other transfers.
        /// </summary>
        IList<IDaldevelProtocolsResultListItem> GetList();
    }

    public interface IDaldevelProtocolsResultListItem
    {
        bool IsDirectory { get; }

        DateTime LastModified { get; }

        string Name { get; }

        long Size { get; }
    }

    public interface ITransferProgress
    {
        bool Completed { get; }
    }
}
