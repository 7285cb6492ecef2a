namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A one-time code and how many seconds it stays valid; also what the server returns for a
    /// credential's one-time code (an empty result when the credential has none).
    /// </summary>
    public class OtpResult
    {
        public OtpResult()
        {
        }

        public OtpResult(OTPResultStatus status, string code, int remainingSeconds)
        {
            Status = status;
            Code = code ?? string.Empty;
            RemainingSeconds = remainingSeconds;
        }

        public OTPResultStatus Status { get; set; }

        public string Code { get; set; } = string.Empty;

        public int RemainingSeconds { get; set; }
    }
}
