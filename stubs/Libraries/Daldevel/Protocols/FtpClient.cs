// Stand-in for the maker's Daldevel.Protocols library: the transfer progress shared by its file-transfer clients.
namespace Daldevel.Protocols
{
    public static class FtpClient
    {
        /// <summary>
        /// Progress of one transfer; a new one has not completed.
        /// </summary>
        public class TransferProgress : ITransferProgress
        {
            public bool Completed { get; set; }
        }
    }
}
