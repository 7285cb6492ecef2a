namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings objects of an entry, one per kind of entry or feature; each is created with the
    /// entry so that callers never meet a null one.
    /// </summary>
    public partial class Connection
    {
        public RDPConnection RDP { get; set; } = new RDPConnection();

        public VPNConnection VPN { get; set; } = new VPNConnection();

        public DataEntryConnection DataEntry { get; set; } = new DataEntryConnection();

        public CredentialsConnection Credentials { get; set; } = new CredentialsConnection();

        public GroupConnection GroupDetails { get; set; } = new GroupConnection();

        public DocumentConnection Document { get; set; } = new DocumentConnection();

        public ConnectionMetaInformation MetaInformation { get; set; } = new ConnectionMetaInformation();

        public ConnectionSecurity Security { get; set; } = new ConnectionSecurity();

        public ConnectionEvents Events { get; set; } = new ConnectionEvents();

        public ToolConnection Tools { get; set; } = new ToolConnection();

        public TemplateConnection Template { get; set; } = new TemplateConnection();

        public PamConnection PAM { get; set; } = new PamConnection();

        public PamProviderConnection PAMProvider { get; set; } = new PamProviderConnection();

        public SyncConnection Sync { get; set; } = new SyncConnection();

        public TerminalConnection Terminal { get; set; } = new TerminalConnection();

        public FtpConnection Ftp { get; set; } = new FtpConnection();

        public PuttyConnection Putty { get; set; } = new PuttyConnection();

        public ScpConnection Scp { get; set; } = new ScpConnection();

        public WebDavConnection WebDav { get; set; } = new WebDavConnection();

        public CyberArkAccountConnection CyberArkAccount { get; set; } = new CyberArkAccountConnection();

        public ILOConnection ILO { get; set; } = new ILOConnection();

        public WebConnection Web { get; set; } = new WebConnection();

        public VNCConnection VNC { get; set; } = new VNCConnection();

        public OTPConnection OTP { get; set; } = new OTPConnection();

        public RunAsConnection RunAsConnection { get; set; } = new RunAsConnection();

        public AzureBastionConnection AzureBastion { get; set; } = new AzureBastionConnection();

        public ProxyTunnelConnection ProxyTunnel { get; set; } = new ProxyTunnelConnection();

        /// <summary>The Hub metadata of an entry read from a Hub vault; cleared on exported copies.</summary>
        public HubConnection Hub { get; set; }

        /// <summary>The embedded attachment of a document entry.</summary>
        public EmbeddedDataInfo EmbeddedDataInfo { get; set; }

        /// <summary>The copy of the embedded attachment kept for offline use.</summary>
        public EmbeddedDataInfo OfflineEmbeddedDataInfo { get; set; }

        /// <summary>True when the entry carries contact or asset information of its own.</summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool HasMetaInformation => MetaInformation.HasInformation;
    }
}
