/*
 * Passes the lock capabilities, the second-factor account settings and the unlock call straight to
 * the ILockService that ServiceContainer resolves. Nothing is cached here, so every read and write
 * goes to whatever the container returns at that moment.
 */
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Kernel
{
    /// <summary>
    /// Static access to the registered <see cref="ILockService"/>.
    /// </summary>
    public static class LockService
    {
        private static ILockService Service => ServiceContainer.Resolve<ILockService>();

        public static bool CanLockApplication => Service.CanLockApplication;

        public static bool CanLockWithApplicationPassword => Service.CanLockWithApplicationPassword;

        /// <summary>
        /// The setter writes straight through to the service, and this class keeps no copy of the
        /// value.
        /// </summary>
        public static string DuoAuthenticationAccountName
        {
            get => Service.DuoAuthenticationAccountName;
            set => Service.DuoAuthenticationAccountName = value;
        }

        public static string GoogleAuthenticatorKey
        {
            get => Service.GoogleAuthenticatorKey;
            set => Service.GoogleAuthenticatorKey = value;
        }

        public static bool IsEncryptionSupported => Service.IsEncryptionSupported;

        /// <summary>
        /// localKeyAlreadyObtained defaults to false and is passed on unchanged, and the result is
        /// the service's own answer.
        /// </summary>
        public static bool EnsureApplicationUnlocked(string password, bool localKeyAlreadyObtained = false) => Service.EnsureApplicationUnlocked(password, localKeyAlreadyObtained);
    }
}
