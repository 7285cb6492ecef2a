// Stand-in for the maker's Hub client library (Daldevel.Hub.Clients): the Hub service is a server that can't be had here, so each Hub's vaults and entries are kept in memory for the run.
using System.Collections.Concurrent;

namespace Daldevel.Hub.Clients
{
    /// <summary>
    /// A client of one Hub, signed in as one user. Every client of the same address sees the same
    /// vaults: a new Hub holds the user's built-in vault and a shared common vault.
    /// </summary>
    public class HubClient
    {
        private static readonly ConcurrentDictionary<string, HubStore> hubs = new ConcurrentDictionary<string, HubStore>(StringComparer.OrdinalIgnoreCase);

        private readonly HubStore store;

        public HubClient(string url, string userName)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentException("The Hub address is empty.", nameof(url));
            }

            if (string.IsNullOrWhiteSpace(userName))
            {
                throw new UnauthorizedAccessException("A user name is needed to sign in to the Hub.");
            }

            store = hubs.GetOrAdd(url.TrimEnd('/'), _ => new HubStore());
        }

        public Vault[] GetVaults()
        {
            return store.Vaults.ToArray();
        }

        public Entry[] GetEntries(Guid vaultId)
        {
            lock (store)
            {
                return Entries(vaultId).Values.ToArray();
            }
        }

        /// <summary>Adds the entry to its vault or replaces the one with its Id.</summary>
        public void SaveEntry(Entry entry)
        {
            ArgumentNullException.ThrowIfNull(entry);
            lock (store)
            {
                Entries(entry.VaultId)[entry.Id] = entry;
            }
        }

        public void DeleteEntry(Guid vaultId, Guid entryId)
        {
            lock (store)
            {
                Entries(vaultId).Remove(entryId);
            }
        }

        private Dictionary<Guid, Entry> Entries(Guid vaultId)
        {
            return store.Entries.TryGetValue(vaultId, out var entries)
                ? entries
                : throw new KeyNotFoundException(string.Format("The Hub has no vault {0}.", vaultId));
        }

        private sealed class HubStore
        {
            public HubStore()
            {
                Vaults = new[]
                {
                    new Vault { Id = Guid.NewGuid(), Name = "User vault", Type = VaultType.BuiltIn },
                    new Vault { Id = Guid.NewGuid(), Name = "Default", Type = VaultType.SharedCommon },
                };
                Entries = Vaults.ToDictionary(v => v.Id, _ => new Dictionary<Guid, Entry>());
            }

            public Vault[] Vaults { get; }

            public Dictionary<Guid, Dictionary<Guid, Entry>> Entries { get; }
        }
    }

    public class Vault
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public VaultType Type { get; set; }
    }

    public enum VaultType
    {
        BuiltIn,
        Local,
        SharedCommon,
        SharedTeam
    }
}
