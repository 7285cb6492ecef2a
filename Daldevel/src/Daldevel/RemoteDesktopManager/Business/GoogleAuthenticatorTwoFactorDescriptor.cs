/*
 * Validates six-digit time-based two-factor codes, for the application lock or for a data source.
 * Both modes ask through the base class's AskCode and hand the code to Validate with their shared
 * key, which decodes the key with FromBase32 and compares the code against ComputeCode for the
 * current 30-second step and its two neighbours.
 */
using System;
using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Time-based one-time codes (RFC 6238: HMAC-SHA1, 30-second steps, six digits) from a Base32
    /// shared key, as authenticator apps show them. One step of clock drift either way is accepted.
    /// </summary>
    public class GoogleAuthenticatorTwoFactorDescriptor : BaseTwoFactorDescriptor
    {
        private const int TimeStep = 30;

        public override TwoFactorAuthenticationType AuthenticationType => TwoFactorAuthenticationType.GoogleAuthenticator;

        public override bool ValidateApplicationMode()
        {
            // If the application lock does not use this method, it passes without asking for a
            // code.
            if (!LockManager.CanLockWithGoogleAuthenticator)
                return true;

            string key = LockManager.GoogleAuthenticatorKey;
            return AskCode(code => Validate(key, code));
        }

        public override bool ValidateDataSourceMode(TwoFactorInfo info)
        {
            // A missing key fails at once instead of prompting for a code that cannot match.
            if (info == null || string.IsNullOrEmpty(info.Key))
                return false;

            return AskCode(code => Validate(info.Key, code));
        }

        public bool Validate(string key, string code) => Validate(key, code, DateTimeOffset.UtcNow);

        public bool Validate(string key, string code, DateTimeOffset time)
        {
            // Spaces are dropped so a code typed as "123 456" still counts as six digits.
            code = code?.Replace(" ", string.Empty);
            byte[] secret = FromBase32(key);
            if (secret == null || secret.Length == 0 || code == null || code.Length != 6)
                return false;

            // Example: at 59 seconds past the Unix epoch the step is 1, so codes of steps 0, 1 and
            // 2 are accepted.
            long step = time.ToUnixTimeSeconds() / TimeStep;
            for (long drift = -1; drift <= 1; drift++)
            {
                if (ComputeCode(secret, step + drift) == code)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// RFC 4226 code for one counter value: dynamic truncation of HMAC-SHA1, modulo 10^6.
        /// </summary>
        public static string ComputeCode(byte[] secret, long counter)
        {
            byte[] message = BitConverter.GetBytes(counter);
            if (BitConverter.IsLittleEndian)
                Array.Reverse(message);

            byte[] hash = HMACSHA1.HashData(secret, message);
            // The low four bits of the last byte pick an offset of 0 to 15, so the four bytes read
            // end inside the 20-byte SHA-1 hash.
            int offset = hash[hash.Length - 1] & 0x0F;
            int binary = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
            // Leading zeros are kept, so 42 becomes "000042".
            return (binary % 1000000).ToString("D6");
        }

        /// <summary>
        /// Decodes RFC 4648 Base32, ignoring case, spaces, dashes and padding; null on a bad letter.
        /// </summary>
        internal static byte[] FromBase32(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            const string alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
            var bytes = new System.Collections.Generic.List<byte>();
            int buffer = 0, bits = 0;
            foreach (char c in text.ToUpperInvariant())
            {
                if (c == ' ' || c == '-' || c == '=')
                    continue;

                int value = alphabet.IndexOf(c);
                if (value < 0)
                    return null;

                // Each letter adds five bits; whenever eight are held, the top eight leave as a
                // byte, and bits left over at the end are dropped.
                buffer = (buffer << 5) | value;
                bits += 5;
                if (bits >= 8)
                {
                    bits -= 8;
                    bytes.Add((byte)(buffer >> bits));
                }
            }
            return bytes.ToArray();
        }
    }
}
