using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The security providers a data source can encrypt its entries' secrets with
    /// (<see cref="DataSourceSettings.SecurityProviderName"/>), and the secrets they keep while
    /// the application is unlocked.
    /// </summary>
    public static class SecurityProviderManager
    {
        private static readonly List<ISecurityProvider> created = new List<ISecurityProvider>();

        /// <summary>One provider of each kind, by name.</summary>
        public static ISecurityProvider[] Providers { get; } = { new DefaultSecurityProvider(), new PassphraseSecurityProvider() };

        /// <summary>A new provider of the kind named (ignoring case); the default one for an empty or unknown name.</summary>
        public static ISecurityProvider CreateSecurityProvider(string securityProviderName)
        {
            ISecurityProvider provider = string.Equals(securityProviderName, PassphraseSecurityProvider.ProviderName, StringComparison.OrdinalIgnoreCase)
                ? new PassphraseSecurityProvider()
                : new DefaultSecurityProvider();
            lock (created)
            {
                created.Add(provider);
            }

            return provider;
        }

        /// <summary>Forgets every secret the providers hold, as when the application locks.</summary>
        public static void ClearSecretCache()
        {
            lock (created)
            {
                foreach (var provider in created.Concat(Providers))
                {
                    provider.ClearSecret();
                }

                created.Clear();
            }
        }
    }

    /// <summary>Encrypts the secrets a data source stores, on top of the application's own protection.</summary>
    public interface ISecurityProvider
    {
        string Name { get; }

        /// <summary>Whether the provider holds what it needs to encrypt and decrypt.</summary>
        bool IsReady { get; }

        string Encrypt(string value);

        string Decrypt(string value);

        void ClearSecret();
    }

    /// <summary>No extra encryption: values are stored as the application protects them.</summary>
    public class DefaultSecurityProvider : ISecurityProvider
    {
        /// <summary>The name new data source settings get.</summary>
        public const string ProviderName = "Default";

        public string Name => ProviderName;

        public bool IsReady => true;

        public string Encrypt(string value) => value;

        public string Decrypt(string value) => value;

        public void ClearSecret()
        {
        }
    }

    /// <summary>
    /// Encrypts with a passphrase shared by the data source's users, asked once and kept until
    /// the application locks.
    /// </summary>
    public class PassphraseSecurityProvider : ISecurityProvider
    {
        public const string ProviderName = "Passphrase";

        private string passphrase;

        public string Name => ProviderName;

        public bool IsReady => !string.IsNullOrEmpty(passphrase);

        /// <summary>Sets the passphrase; when none is set, the first encryption or decryption asks for it.</summary>
        public void SetPassphrase(string value)
        {
            passphrase = value;
        }

        public string Encrypt(string value)
        {
            return string.IsNullOrEmpty(value) ? value : value.EncryptWithPasswordAsBase64String(GetPassphrase());
        }

        public string Decrypt(string value)
        {
            return string.IsNullOrEmpty(value) ? value : value.DecryptWithPasswordAsUtf8String(GetPassphrase());
        }

        public void ClearSecret()
        {
            passphrase = null;
        }

        private string GetPassphrase()
        {
            if (!IsReady)
            {
                passphrase = UIService.ShowTextFieldSheetAlert(Properties.UIResources.lblEnterPassword, string.Empty, v => !string.IsNullOrEmpty(v));
            }

            return IsReady ? passphrase : throw new OperationCanceledException("No passphrase was given.");
        }
    }
}
