using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The current one-time code of an entry (RFC 6238, as authenticator apps show it), from the
    /// Base32 key the entry keeps or the one of the credential entry its OTP settings link.
    /// </summary>
    public static class OtpHelper
    {
        private const int TimeStep = 30;

        /// <summary>
        /// Null when the entry has no usable key. <paramref name="useEntryKey"/> reads the entry's
        /// own key; <paramref name="useLinkedCredential"/> falls back to the linked credential
        /// entry, looked up in <paramref name="engine"/> (the current data source when null).
        /// </summary>
        public static OtpResult Generate(Connection connection, bool useEntryKey, bool useLinkedCredential, ConnectionEngine engine)
        {
            return Generate(connection, useEntryKey, useLinkedCredential, engine, DateTimeOffset.UtcNow);
        }

        public static OtpResult Generate(Connection connection, bool useEntryKey, bool useLinkedCredential, ConnectionEngine engine, DateTimeOffset time)
        {
            if (connection == null)
            {
                return null;
            }

            string key = useEntryKey ? connection.DataEntry.WebOTPKey : null;

            if (string.IsNullOrEmpty(key) && useLinkedCredential && !string.IsNullOrEmpty(connection.OTP.CredentialConnectionID))
            {
                var credential = (engine ?? EngineCurrencyManager.DataSourceEngine)?.FindConnection(connection.OTP.CredentialConnectionID);
                key = credential?.DataEntry.WebOTPKey;
            }

            byte[] secret = GoogleAuthenticatorTwoFactorDescriptor.FromBase32(key);
            if (secret == null || secret.Length == 0)
            {
                return null;
            }

            long seconds = time.ToUnixTimeSeconds();
            return new OtpResult(OTPResultStatus.Ok, GoogleAuthenticatorTwoFactorDescriptor.ComputeCode(secret, seconds / TimeStep), (int)(TimeStep - seconds % TimeStep));
        }
    }
}
