// Stand-in for the maker's Hub client library (Daldevel.Hub.Clients): the entry and gateway records a Hub vault keeps.
namespace Daldevel.Hub.Clients
{
    /// <summary>An entry of a Hub vault: its content as the client sends it, and the metadata the Hub reads.</summary>
    public class Entry
    {
        public Guid Id { get; set; }

        public Guid VaultId { get; set; }

        public string Data { get; set; }

        public EntryMetadata Metadata { get; set; }
    }

    public class EntryMetadata
    {
        public string Name { get; set; }

        public EntryType Type { get; set; }

        /// <summary>Set for privileged account entries only.</summary>
        public PAMEntryMetadata PAM { get; set; }
    }

    public enum EntryType
    {
        Unknown,
        RemoteDesktopProtocol,
        Shell,
        WebBrowser,
        FileTransferProtocol,
        PAM
    }

    public class PAMEntryMetadata
    {
        public DateTime? LastHeartbeatDateTime { get; set; }

        public bool LastHeartbeatSuccessful { get; set; }

        /// <summary>The time between two password rotations; null when the password is not rotated on a schedule.</summary>
        public TimeSpan? PasswordRotationSchedule { get; set; }
    }

    public class Gateway
    {
        public Guid Id { get; set; }

        public Audit Audit { get; set; }

        public GatewayMetadata Metadata { get; set; }
    }

    public class GatewayMetadata
    {
        public string Name { get; set; }
    }

    /// <summary>Whether the sessions through a gateway are audited.</summary>
    public enum Audit
    {
        Disabled,
        Enabled
    }
}
