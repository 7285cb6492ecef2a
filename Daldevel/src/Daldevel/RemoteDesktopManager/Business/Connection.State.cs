using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The folders, status and vault-wide settings of an entry.
    /// </summary>
    public partial class Connection
    {
        /// <summary>The folders of <see cref="Group"/>, one per ';'-separated path; none when it is empty.</summary>
        [XmlIgnore]
        public string[] Groups => string.IsNullOrEmpty(Group) ? Array.Empty<string>() : Group.Split(';');

        /// <summary>The settings of the vault, held by its root entry.</summary>
        public RootConnection Root { get; set; } = new RootConnection();

        /// <summary>The root entry's choice for risky events when the data source leaves it to the user.</summary>
        public RiskyEvents RiskyEvents { get; set; }

        /// <summary>The ID of the entry's status (such as expired); empty for none.</summary>
        public string Status { get; set; } = string.Empty;

        public string StatusMessage { get; set; } = string.Empty;

        public OfflineAction OfflineAction { get; set; }

        /// <summary>The picture of a custom image entry.</summary>
        public CustomImageConnection CustomImage { get; set; } = new CustomImageConnection();

        /// <summary>The gateway session this entry's tunnel runs in, once opened through a gateway.</summary>
        [XmlIgnore]
        public DaldevelGatewaySessionMetadata DaldevelGatewaySessionMetadata { get; set; }

        /// <summary>Whether the entry opens the RemoteApp program of that name (case ignored); no name is the whole desktop.</summary>
        public bool IsRemoteApp(string remoteAppName)
        {
            return string.Equals(RemoteAppName ?? string.Empty, remoteAppName ?? string.Empty, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>The vault settings kept by the root entry (<see cref="Connection.Root"/>).</summary>
    [Serializable]
    public class RootConnection
    {
        /// <summary>The version of the vault's data layout.</summary>
        public int DataVersion { get; set; }
    }

    /// <summary>The picture of a custom image entry (<see cref="Connection.CustomImage"/>).</summary>
    [Serializable]
    public class CustomImageConnection
    {
        public byte[] Image { get; set; }
    }

    /// <summary>A session opened through a gateway.</summary>
    public class DaldevelGatewaySessionMetadata
    {
        public Guid SessionID { get; set; }
    }
}
