using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.LucidAuthentication
{
    /// <summary>
    /// The accounts signed in to the vendor's identity service. The service itself can't be
    /// reached from here; what is known is the sign-ins kept in the options.
    /// </summary>
    public static class LucidAuthentication
    {
        /// <summary>
        /// The refresh tokens of the kept sign-ins, newest first.
        /// </summary>
        public static IReadOnlyList<string> RefreshTokens { get; private set; } = Array.Empty<string>();

        /// <summary>
        /// Reads the kept sign-ins from the options, once they are decrypted.
        /// </summary>
        public static void InitializeUsers()
        {
            RefreshTokens = OptionManager.Options.GetAllLucidRefreshTokens();
        }
    }
}
