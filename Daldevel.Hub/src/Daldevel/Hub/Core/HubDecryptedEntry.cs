/*
 * Groups an entry with an optional connection and metadata; the entry-taking constructors copy the
 * metadata from the entry.
 */
using Daldevel.Hub.Clients;
using Daldevel.RemoteDesktopManager.Business;


namespace Daldevel.Hub.Core
{
    public class HubDecryptedEntry
    {
        public HubDecryptedEntry()
        {
        }

        public HubDecryptedEntry(Entry entry)
        {
            Entry = entry;
            // Metadata is copied only once, here, so assigning a new Entry later leaves the old
            // Metadata in place.
            Metadata = entry.Metadata;
        }

        public HubDecryptedEntry(Entry entry, Connection connection)
        {
            Entry = entry;
            Connection = connection;
            Metadata = entry.Metadata;
        }

        public Connection? Connection { get; set; }

        public Entry? Entry { get; set; }

        public EntryMetadata? Metadata { get; set; }
    }
}
