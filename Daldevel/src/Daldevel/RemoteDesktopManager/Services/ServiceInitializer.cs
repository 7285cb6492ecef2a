/*
 * Fills the shared ServiceContainer with one concrete object per service interface, so the rest of
 * the program can look services up by interface type. Each call builds its object with a
 * parameterless constructor and passes it, keyed by the typeof of its interface, to Register,
 * which the using static directive brings in from ServiceContainer. The container is the only
 * state this touches, and a lookup by an interface works only after the matching Register call has
 * run.
 */
using Daldevel.RemoteDesktopManager.Services.ServiceStack;

namespace Daldevel.RemoteDesktopManager.Services
{
    using static ServiceContainer;
    /// <summary>
    /// Builds the service container once at startup; services resolved by interface type before
    /// this runs will not be found.
    /// </summary>
    public static class ServiceInitializer
    {
        /// <summary>
        /// Each service is created eagerly and registered as a single instance under its interface,
        /// so constructors run here in list order. Keep a service registered after anything its
        /// constructor resolves from the container. What a repeated interface type does depends on
        /// Register, so add each interface only once.
        /// </summary>
        public static void Initialize()
        {
            // Registered first, so its constructor runs while no other service has been registered
            // yet; anything it tried to resolve from the container at that point would find
            // nothing.
            Register(typeof(IApplicationService), new ApplicationService());
            Register(typeof(IClipboardService), new ClipboardService());
            Register(typeof(ICloudService), new CloudService());
            Register(typeof(IRDMOService), new RDMOService());
            Register(typeof(ICookiesService), new CookiesService());
            Register(typeof(IConnectionOverrideService), new ConnectionOverrideService());
            Register(typeof(IConnectionStringService), new ConnectionStringService());
            Register(typeof(IConnectionTypeService), new ConnectionTypeService());
            Register(typeof(IContactTypeService), new ContactTypeService());
            Register(typeof(ICountryService), new CountryService());
            Register(typeof(ICustomImageService), new CustomImageService());
            Register(typeof(IDataEntryConnectionTypeService), new DataEntryConnectionTypeService());
            // This object keeps only two values of its own, ChangingDataSourceFromSave and
            // DatasourceVersionMismatchIdList, which starts null. Most of its other members
            // forward to the static DataSourceManager or ConnectionManager, so the data source
            // state it reports lives in those static classes rather than in this instance.
            // Handlers added through its events attach to the manager's static events.
            Register(typeof(IDataSourceService), new DataSourceService());
            Register(typeof(IDataSourceTypeService), new DataSourceTypeService());
            // The implementation is named through the ServiceStack namespace rather than by its
            // bare name, so it binds to the class in that namespace even if another type with the
            // same name becomes visible here.
            Register(typeof(IDocumentTypeService), new ServiceStack.DocumentTypeService());
            Register(typeof(IDomainService), new DomainService());
            Register(typeof(IFileService), new FileService());
            Register(typeof(IHtmlExportService), new HtmlExportService());
            Register(typeof(IImageService), new ImageService());
            Register(typeof(IInstallationPathService), new InstallationPathService());
            Register(typeof(ILastPassService), new LastPassService());
            Register(typeof(ILocalizationService), new LocalizationService());
            Register(typeof(IOptionService), new OptionService());
            Register(typeof(IPrivateConnectionService), new PrivateConnectionService());
            Register(typeof(IPrivateKeyService), new PrivateKeyService());
            Register(typeof(IProxyService), new ProxyService());
            Register(typeof(IQuickConnectService), new QuickConnectService());
            Register(typeof(IRDPService), new RDPService());
            Register(typeof(IRegistrationService), new RegistrationService());
            Register(typeof(IReportService), new ReportService());
            Register(typeof(IRtfHelperService), new RtfHelperService());
            Register(typeof(ISecurityProviderService), new SecurityProviderService());
            // The interface and class names do not match here, so a search for one name will not
            // turn up the other when tracing this registration.
            Register(typeof(ISessionToolTypeService), new SessionToolConnectionTypeService());
            Register(typeof(ISystemService), new SystemService());
            Register(typeof(ITemplateService), new TemplateService());
            Register(typeof(ITerminalService), new TerminalService());
            Register(typeof(ITrackingService), new TrackingService());
            Register(typeof(ITrayNotifierService), new TrayNotifierService());
            Register(typeof(IUpdateService), new UpdateService());
            Register(typeof(IVPNService), new VPNService());
            Register(typeof(ITwoFactorService), new TwoFactorService());
            Register(typeof(IPingService), new PingService());
            Register(typeof(IImportExportService), new ImportExportService());
            Register(typeof(IZohoVaultService), new ZohoVaultService());
            Register(typeof(IStickyPasswordService), new StickyPasswordService());
            Register(typeof(IConnectionDefinitionService), new ConnectionDefinitionService());
            Register(typeof(INameIDService), new NameIDService());
            // This support service comes from the global Android namespace rather than this one,
            // so moving or renaming that class breaks the registration.
            Register(typeof(ISupportService), new global::Services.Android.SupportService());
            Register(typeof(ITeamPassService), new TeamPassService());
            Register(typeof(IAddOnService), new AddOnService());
            Register(typeof(IConsoleService), new ConsoleService());
            Register(typeof(IDiagnosticService), new DiagnosticService());
            Register(typeof(ISyncTypeService), new SyncTypeService());
            Register(typeof(IGroupConnectionService), new GroupConnectionService());
            Register(typeof(ILocalLogService), new LocalLogService());
            Register(typeof(IUnsafeEncryptionService), new UnsafeEncryptionService());
            Register(typeof(IOnePasswordService), new OnePasswordService());
            Register(typeof(IOpenedConnectionService), new OpenedConnectionService());
            // The class name is cased differently from its interface, PmProService against
            // IPMProService, which matters when searching the code by exact name.
            Register(typeof(IPMProService), new PmProService());
            Register(typeof(ICertificateService), new CertificateService());
            Register(typeof(IPortService), new PortService());
            Register(typeof(IEmbeddedViewService), new EmbeddedViewService());
            Register(typeof(ICyberArkAimService), new CyberArkAimService());
            Register(typeof(IMigrationConnectionService), new MigrationConnectionService());
            Register(typeof(IConnectionStatusUIService), new ConnectionStatusUIService());
            Register(typeof(IHuduService), new HuduService());
            Register(typeof(IKeywordsService), new KeywordsService());
            Register(typeof(IEventService), new EventService());
            // Because this is the last registration, its constructor is the only one here that
            // could resolve every other interface in this list from the container.
            Register(typeof(IDNSService), new DNSService());
        }
    }
}
