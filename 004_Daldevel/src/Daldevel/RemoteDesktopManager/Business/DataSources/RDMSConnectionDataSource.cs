using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Entries kept by the product's server, reached over HTTP(S) at <see cref="RemoteConnectionDataSource.Host"/>.
    /// Only its settings and capabilities are here; the server client comes with its own issue.
    /// </summary>
    [Serializable]
    public class RDMSConnectionDataSource : RemoteConnectionDataSource
    {
        /// <summary>What the server said about itself when signed in; empty before.</summary>
        [XmlIgnore]
        public RDMSServerInfo ServerInfo { get; set; } = new RDMSServerInfo();

        /// <summary>Whether this program's server client handles privileged access (PAM) on this server.</summary>
        [XmlIgnore]
        public bool SupportPAM { get; set; }

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.DVLS;

        [XmlIgnore]
        public override bool IsAdvancedDataSource => true;

        [XmlIgnore]
        public override bool IsEnterpriseDataSource => true;

        [XmlIgnore]
        public override bool IsDataSourceSettingsSupported => true;

        [XmlIgnore]
        public override bool IsSharedTemplateSupported => true;

        [XmlIgnore]
        public override bool IsSealedEntriesSupported => true;

        [XmlIgnore]
        public override bool IsGlobalVaultSupported => true;

        [XmlIgnore]
        public override bool SupportTemplatePermissions => true;

        [XmlIgnore]
        public override bool SupportPingOnline => true;

        [XmlIgnore]
        protected override int DefaultPort => 443;
    }

    /// <summary>The facts a server reports about itself at sign-in.</summary>
    public class RDMSServerInfo
    {
        public string Version { get; set; } = string.Empty;

        public bool PamEnabled { get; set; }
    }
}
