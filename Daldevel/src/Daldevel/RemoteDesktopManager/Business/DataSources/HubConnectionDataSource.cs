using System.Xml.Serialization;

using Daldevel.Hub.Clients;
using Daldevel.Hub.Core;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Entries kept in one vault of the vendor's hosted vault service, for a team (business) or one
    /// person. The Hub client is signed in on first use; each entry goes to the Hub with the
    /// metadata the Hub reads (its kind, and a privileged account's heartbeat and rotation).
    /// Custom images are not kept in a Hub vault.
    /// </summary>
    [Serializable]
    public class HubConnectionDataSource : RemoteConnectionDataSource
    {
        private static readonly XmlSerializer connectionSerializer = new XmlSerializer(typeof(Connection));

        private HubClient client;
        private Vault vault;

        public HubConnectionDataSource()
        {
        }

        /// <param name="isHubPersonal">True for the personal kind (the target of the personal-hub migration).</param>
        public HubConnectionDataSource(bool isHubPersonal)
        {
            IsHubPersonal = isHubPersonal;
        }

        public bool IsHubPersonal { get; set; }

        /// <summary>The ID of the vault opened; when empty, the first vault of <see cref="VaultType"/> is opened.</summary>
        public string VaultID { get; set; } = string.Empty;

        /// <summary>The kind of the vault opened; set from the vault once it is open.</summary>
        public VaultType VaultType { get; set; }

        [XmlIgnore]
        public override DataSourceType DataSourceType => IsHubPersonal ? DataSourceType.HUBPERSONAL : DataSourceType.HUB;

        [XmlIgnore]
        public override bool IsAdvancedDataSource => !IsHubPersonal;

        [XmlIgnore]
        public override bool IsEnterpriseDataSource => !IsHubPersonal;

        /// <summary>Templates are shared through a shared vault only.</summary>
        [XmlIgnore]
        public override bool IsSharedTemplateSupported => vault == null || vault.Type.IsShared();

        [XmlIgnore]
        public override bool SupportPingOnline => true;

        [XmlIgnore]
        public override bool AllowCustomImageDefaultValue => false;

        [XmlIgnore]
        public override bool IsReady => !string.IsNullOrWhiteSpace(Host);

        [XmlIgnore]
        protected override int DefaultPort => 443;

        public override void Logoff(bool resetCredentials, bool applicationClosing)
        {
            client = null;
            vault = null;
            base.Logoff(resetCredentials, applicationClosing);
        }

        protected internal override Connection[] ReadAll(string collection)
        {
            if (collection == DataSourceCollections.Images)
            {
                return Array.Empty<Connection>();
            }

            var hub = Client;
            return hub.GetEntries(vault.Id)
                .Select(entry => new HubDecryptedEntry(entry, Decrypt(entry)))
                .Select(decrypted => decrypted.Connection)
                .ToArray();
        }

        protected internal override void Write(string collection, Connection connection)
        {
            var hub = Client;
            ThrowIfImages(collection);
            connection.Hub = new HubConnection { VaultID = vault.Id.ToString(), EntryID = connection.ID.ToString() };

            using var writer = new StringWriter();
            connectionSerializer.Serialize(writer, connection);
            hub.SaveEntry(new Entry
            {
                Id = connection.ID,
                VaultId = vault.Id,
                Data = writer.ToString(),
                Metadata = new EntryMetadata
                {
                    Name = connection.Name,
                    Type = connection.ConnectionType.ToEntryType(),
                    PAM = connection.ToPAMEntryMetada(),
                },
            });
        }

        protected internal override void Remove(string collection, Guid id)
        {
            var hub = Client;
            ThrowIfImages(collection);
            hub.DeleteEntry(vault.Id, id);
        }

        private HubClient Client => client ??= Connect();

        /// <summary>Signs in and opens the vault of the settings, then keeps its ID and kind in them.</summary>
        private HubClient Connect()
        {
            if (!IsReady)
            {
                throw NotConnected();
            }

            var signedIn = new HubClient(string.Format("https://{0}:{1}", Host, Port), UserName);
            var hubVaultType = VaultType.ToHubVaultType();
            vault = signedIn.GetVaults().FirstOrDefault(v => string.IsNullOrEmpty(VaultID) ? v.Type == hubVaultType : v.Id.ToString() == VaultID)
                ?? throw new InvalidOperationException(string.Format("The Hub of the data source {0} has no such vault.", Name));
            VaultID = vault.Id.ToString();
            VaultType = vault.Type.ToRDMVaultType();
            return signedIn;
        }

        private static Connection Decrypt(Entry entry)
        {
            using var reader = new StringReader(entry.Data);
            var connection = (Connection)connectionSerializer.Deserialize(reader);
            connection.Hub = new HubConnection { VaultID = entry.VaultId.ToString(), EntryID = entry.Id.ToString() };
            return connection;
        }

        private void ThrowIfImages(string collection)
        {
            if (collection == DataSourceCollections.Images)
            {
                throw new NotSupportedException(string.Format("The data source {0} keeps no custom images.", Name));
            }
        }
    }
}
