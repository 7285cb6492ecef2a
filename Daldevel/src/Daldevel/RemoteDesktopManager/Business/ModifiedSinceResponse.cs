using System.Net;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The answer to a conditional web read: the status and, when the resource changed, its date
    /// and bytes.
    /// </summary>
    public class ModifiedSinceResponse
    {
        public HttpStatusCode StatusCode { get; set; }

        public DateTime LastModified { get; set; }

        public byte[] ByteArray { get; set; }
    }
}
