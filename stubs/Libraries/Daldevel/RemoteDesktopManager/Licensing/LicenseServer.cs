// Stand-in for the vendor's licence server, which can't be reached from here: it refuses every request.
namespace Daldevel.RemoteDesktopManager.Licensing
{
    using System;

    /// <summary>
    /// The licence server's answer about a serial.
    /// </summary>
    public class LicenseServerResponse
    {
        public bool IsValid { get; set; }

        public bool IsEnterprise { get; set; }

        public bool IsTrial { get; set; }

        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// The signed licence (JWT) the server issues for a valid serial.
        /// </summary>
        public string SerialJwt { get; set; }

        public string Message { get; set; }
    }

    /// <summary>
    /// Asks the licence server about serials. No licence server can be reached, so every serial
    /// is refused and no signed licence is issued.
    /// </summary>
    public static class LicenseServer
    {
        public static LicenseServerResponse Validate(string serial, string productName, string productVersion)
        {
            return new LicenseServerResponse { IsValid = false, Message = "The licence server cannot be reached." };
        }
    }
}
