// Stands in for the server library's next-action model of an entry (what the user must do before using it).
using Daldevel.Server.Pam.Dto;

namespace Daldevel.Server.EntryNextAction
{
    public class EntryNextAction
    {
        /// <summary>The one-time password settings as the server sends them (JSON).</summary>
        public string EncryptedOtpSettings { get; set; }

        public BrarovanPamCredentialOtpSettings OtpSettings { get; set; }
    }
}
