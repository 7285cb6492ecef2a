namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Server authentication level; the value is the .rdp "authentication level" setting.
    /// </summary>
    public enum AuthentificationLevel
    {
        NoAuthentification = 0,
        NoAuth = NoAuthentification,
        None = NoAuthentification,
        AuthentificationRequired = 1,
        Failed = AuthentificationRequired,
        WarnIfFailed = 2,
        Desktop = WarnIfFailed
    }

    public enum DesktopScaleFactor
    {
        Scale100 = 0,
        ScaleFactor100 = Scale100
    }

    public enum DisplayMonitor
    {
        AllDisplay = 0,
        AllMonitor = AllDisplay,
        All = AllDisplay
    }

    public enum FreeRDPCodecLevel
    {
        FullDisplayUpdates,
        High
    }

    public enum FreeRDPGatewayTransport
    {
        Auto = 0,
        AUTO = Auto
    }

    public enum IntelAMTAuthMethodType
    {
        Digest,
        Any
    }

    public enum IntelAMTKVMRedirectionType
    {
        DirectUpdateOnTLS,
        RedirectionPort,
        WindowsNetAPI
    }

    public enum IntelAMTWebSecurityType
    {
        Https,
        Any
    }

    /// <summary>
    /// Where Windows key combinations apply. The .rdp "keyboardhook" values 0, 1 and 2 map to
    /// Local, Remote and WhileFullScreen (not enum order).
    /// </summary>
    public enum KeyboardHook
    {
        WhileFullScreen = 0,
        Disabled = WhileFullScreen,
        Local = 1,
        UsedOnlyFullscreen = Local,
        Remote = 2,
        UsedOnlyInFullscreen = Remote
    }

    public enum RDPAudioQualityMode
    {
        Dynamic,
        High,
        Medium,
        Inherit
    }

    public enum RDPAuthenticationPackage
    {
        Kerberos_NTLM
    }

    /// <summary>
    /// How the mouse jiggler keeps a session awake; the value is the .rdp "MouseJigglerMethod"
    /// setting.
    /// </summary>
    public enum RDPMouseJigglerMethod
    {
        MouseInput = 0,
        KeyboardInput = 1
    }

    public enum RDPClientSpec
    {
        NotSet
    }

    /// <summary>
    /// The value is the .rdp "gatewaycredentialssource" setting.
    /// </summary>
    public enum RDPGatewayCredentialsSource
    {
        Ntlm = 0,
        Default = Ntlm,
        Smartcard = 1,
        Prompt = Smartcard,
        UserAndPassword = 4,
        AccessToken = UserAndPassword,
        OpenIdGateway = 5,
        Adfs = OpenIdGateway
    }

    /// <summary>
    /// The value is the .rdp "gatewayprofileusagemethod" setting.
    /// </summary>
    public enum RDPGatewayProfileUsageMethod
    {
        AutoDetect = 0,
        Default = AutoDetect,
        Explicit = 1,
        Explicite = Explicit,
        Custom = Explicit
    }

    /// <summary>
    /// The value is the .rdp "gatewayusagemethod" setting, which both .rdp importers map onto these
    /// names.
    /// </summary>
    public enum RDPGatewayUsageMethod
    {
        AutoDetect = 0,
        NoGateway = AutoDetect,
        Always = 1,
        AlwaysUseGateway = Always,
        Never = 2,
        DetectServerPolicy = Never,
        AutoDetectLocal = 3,
        DirectAsFallback = AutoDetectLocal,
        Default = 4,
        DetectServerLocation = Default
    }

    public enum RDPLogOffMacroType
    {
        LogOffLogonConsole,
        F8
    }

    public enum RDPLogOffMethod
    {
        MicrosoftTS,
        KillProcess
    }

    public enum RDPMode
    {
        Files
    }

    public enum RDPNetworkConnectionType
    {
        Automatic = 0,
        Autodetect = Automatic,
        Detect = Automatic,
        Modem = 1,
        LowSpeedBroadband = 2,
        Satellite = 3,
        Broadband = 4,
        BroadBand = Broadband,
        Wan = 5,
        WAN = Wan,
        Lan = 6,
        LAN = Lan
    }

    /// <summary>
    /// Global defers to the options; Smart is the .rdp "smart sizing" and AutoAdjust its "dynamic
    /// resolution".
    /// </summary>
    public enum RDPScreenSizingMode
    {
        Global = 0,
        Smart = 1,
        Resize = Smart,
        AutoAdjust = 2,
        DynamicResize = AutoAdjust,
        AutoResize = AutoAdjust,
        FitAnyWindowSizes = 3,
        DontResize = 4
    }

    public enum RDPSessionLogoffTimeout
    {
        Off,
        Auto
    }

    public enum RDPType
    {
        AzureVM,
        AzureRemoteAccess
    }

    public enum RDPVersion
    {
        DotNet80,
        Version_9_0
    }

    /// <summary>
    /// The value is the .rdp "videoplaybackmode" setting, which both .rdp importers map onto these
    /// names.
    /// </summary>
    public enum RDPVideoPlaybackMode
    {
        Off = 0,
        DoNotUse = Off,
        Default = 1,
        AlwaysUse = Default
    }

    /// <summary>
    /// Colour depth; the value is the bits per pixel of the .rdp "session bpp" setting, which both
    /// .rdp importers map onto these names.
    /// </summary>
    public enum ScreenColor
    {
        Color256 = 8,
        High = Color256,
        Color15Bit = 15,
        ThousandsColors = Color15Bit,
        Color16Bit = 16,
        Highest = Color16Bit,
        Color24Bit = 24,
        TrueColors = Color24Bit,
        Color32Bit = 32,
        TrueColors32 = Color32Bit,
        Default = 0
    }

    public enum ScreenSize
    {
        Default = 0,
        RDPScreen_Auto = Default,
        Automatic = Default,
        ScreenSize = Default,
        Custom = 1,
        RDPScreen_Custom = Custom,
        FullScreen = 2,
        Size640x480 = 3,
        _640x480 = Size640x480,
        Size800x600 = 4,
        _800x600 = Size800x600,
        Size1024x768 = 5,
        _1024x768 = Size1024x768,
        Size1152x864 = 6,
        _1152x864 = Size1152x864,
        Size1280x1024 = 7,
        _1280x1024 = Size1280x1024,
        Size1440x900 = 8,
        _1440x900 = Size1440x900,
        Size1600x1200 = 9,
        _1600x1200 = Size1600x1200,
        Size1680x1050 = 10,
        _1680x1050 = Size1680x1050,
        Size1920x1200 = 11,
        _1920x1200 = Size1920x1200,
        Size1920x1080 = 12,
        _1920x1080 = Size1920x1080,
        R1920x1080 = Size1920x1080,
        ScreenSize_1280x720 = 13,
        DestinationSize = 14,
        DestinationWorkArea = 15
    }

    public enum SessionPointerSizeMode
    {
        Dynamic,
        Max
    }

    public enum SessionRecordingVisualIndicatorMode
    {
        On
    }

    /// <summary>
    /// Where sound plays; the value is the .rdp "audiomode" setting, which both .rdp importers map
    /// onto these names.
    /// </summary>
    public enum SoundHook
    {
        LocalComputer = 0,
        Deactivated = LocalComputer,
        RemoteComputer = 1,
        LeaveAtRemoteComputer = RemoteComputer,
        NoSound = 2,
        ActiveRedirection = NoSound
    }

    public enum SspiModuleType
    {
        Native
    }

    public enum VMWareConsoleType
    {
        vSphere
    }

    public enum VNCSelectDisplayMode
    {
        AllMonitors,
        UltraVNC
    }

    public enum VNCType
    {
        UltraVNC,
        TightVNC
    }
}
