using System.Security.Cryptography;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The private key an entry's session uses: embedded in the entry, read from a file, taken
    /// from a linked private-key entry, or found in the private vault by name.
    /// </summary>
    public static class PrivateKeyManager
    {
        /// <summary>Writes the resolved key into the entry's settings, embedded, so the session needs no look-up.</summary>
        public static void ApplyPrivateKey(Connection connection)
        {
            var settings = GetSettings(connection);
            var key = ResolvePrivateKey(connection);
            if (settings == null || key == null)
            {
                return;
            }

            settings.SetPrivateKey(key);
        }

        /// <summary>The entry's key, embedded (its data in PEM or PuTTY form); null when it has none or it cannot be found.</summary>
        public static DataPrivateKey ResolvePrivateKey(Connection connection)
        {
            var settings = GetSettings(connection);
            if (settings == null)
            {
                return null;
            }

            switch (settings.PrivateKeyType)
            {
                case PrivateKeyType.File:
                    return Load(settings.PrivateKeyFileName, settings.PrivateKeyPassPhrase);
                case PrivateKeyType.Link:
                    return FromEntry(EngineCurrencyManager.EngineOrDefault(connection)?.FindConnection(connection.PrivateKeyConnectionID));
                case PrivateKeyType.PrivateVaultSearch:
                    string id = PrivateConnectionManager.FindConnectionIDByName(new PrivateVaultSearchParameter
                    {
                        SearchString = connection.PrivateKeySearchString,
                        ConnectionTypes = new[] { ConnectionType.PrivateKey }
                    }).GetConnectionID(true, false);
                    return FromEntry(PrivateConnectionManager.Engine?.FindConnection(id));
                default:
                    return string.IsNullOrEmpty(settings.PrivateKeyData) ? null : settings.ToPrivateKey();
            }
        }

        /// <summary>Reads a key file; it must hold a PEM key or a PuTTY key, else InvalidDataException is thrown.</summary>
        public static DataPrivateKey Load(string fileName, string passPhrase)
        {
            string data = File.ReadAllText(fileName);
            if (!IsPrivateKey(data))
            {
                throw new InvalidDataException($"{fileName} holds no private key.");
            }

            return new DataPrivateKey { PrivateKeyType = PrivateKeyType.PrivateKeyTypeEncryptedFile, FileName = Path.GetFileName(fileName), Data = data, PassPhrase = passPhrase ?? string.Empty };
        }

        public static bool IsPrivateKey(string data)
        {
            if (string.IsNullOrWhiteSpace(data))
            {
                return false;
            }

            if (data.TrimStart().StartsWith("PuTTY-User-Key-File-", StringComparison.Ordinal))
            {
                return true;
            }

            return PemEncoding.TryFind(data, out var fields) && data[fields.Label].ToString().EndsWith("PRIVATE KEY", StringComparison.Ordinal);
        }

        private static DataPrivateKey FromEntry(Connection entry)
        {
            var settings = entry == null ? null : GetSettings(entry);
            return settings == null || string.IsNullOrEmpty(settings.PrivateKeyData) ? null : settings.ToPrivateKey();
        }

        private static PrivateKeySettings GetSettings(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            return connection.ConnectionType == ConnectionType.Credentials || connection.ConnectionType == ConnectionType.PrivateKey
                ? connection.Credentials
                : ConnectionTypeManager.Find(connection)?.GetPrivateKeySettings(connection);
        }
    }
}
