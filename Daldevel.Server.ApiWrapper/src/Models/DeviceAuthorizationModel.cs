namespace Daldevel.Server.ApiWrapper.Models
{
    /// <summary>
    /// A device sign-in under way: where the user approves it and the code the token is polled with.
    /// </summary>
    public class DeviceAuthorizationModel
    {
        public DeviceAuthorizationModel(string verificationUriComplete, string deviceCode, string clientId, string clientVersion, string clientPlatform, string loginHint, bool isWindowsAuth)
        {
            VerificationUriComplete = verificationUriComplete;
            DeviceCode = deviceCode;
            ClientId = clientId;
            ClientVersion = clientVersion;
            ClientPlatform = clientPlatform;
            LoginHint = loginHint;
            IsWindowsAuth = isWindowsAuth;
        }

        public string VerificationUriComplete { get; }

        public string DeviceCode { get; }

        public string ClientId { get; }

        public string ClientVersion { get; }

        public string ClientPlatform { get; }

        public string LoginHint { get; }

        public bool IsWindowsAuth { get; }
    }
}
