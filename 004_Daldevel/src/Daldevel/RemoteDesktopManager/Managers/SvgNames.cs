namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Names of the SVG images the code asks for (toolbar buttons, entry types, add-ons, report
    /// sections). Each value is the image's resource name, which is the constant's own name.
    /// </summary>
    public static class SvgNames
    {
        public const string Account = nameof(Account);
        public const string AddOn = nameof(AddOn);
        public const string AmmyyAdmin = nameof(AmmyyAdmin);
        public const string ApplicationRDM = nameof(ApplicationRDM);
        public const string ArrowDownMedium = nameof(ArrowDownMedium);
        public const string ArrowLeftMedium = nameof(ArrowLeftMedium);
        public const string ArrowRightMedium = nameof(ArrowRightMedium);
        public const string ArrowUpMedium = nameof(ArrowUpMedium);
        public const string AzureStorage = nameof(AzureStorage);
        public const string Clipboard = nameof(Clipboard);
        public const string Contact = nameof(Contact);
        public const string Copy = nameof(Copy);
        public const string Credentials = nameof(Credentials);
        public const string Curtains = nameof(Curtains);
        public const string Cut = nameof(Cut);
        public const string DataEntry = nameof(DataEntry);
        public const string Document = nameof(Document);
        public const string Drive = nameof(Drive);
        public const string Explorer = nameof(Explorer);
        public const string Focus = nameof(Focus);
        public const string Folder = nameof(Folder);
        public const string Hardware = nameof(Hardware);
        public const string Import = nameof(Import);
        public const string Information = nameof(Information);
        public const string Keyboard = nameof(Keyboard);
        public const string KeyboardBackspace = nameof(KeyboardBackspace);
        public const string KeyboardRedo = nameof(KeyboardRedo);
        public const string KeyboardReturn = nameof(KeyboardReturn);
        public const string Memory = nameof(Memory);
        public const string MoreVertical = nameof(MoreVertical);
        public const string Network = nameof(Network);
        public const string NoImage = nameof(NoImage);
        public const string OpenWeb = nameof(OpenWeb);
        public const string Paste = nameof(Paste);
        public const string Printer = nameof(Printer);
        public const string Processor = nameof(Processor);
        public const string Root = nameof(Root);
        public const string SecureCRT = nameof(SecureCRT);
        public const string SerialPort = nameof(SerialPort);
        public const string Session = nameof(Session);
        public const string SessionTool = nameof(SessionTool);
        public const string Share = nameof(Share);
        public const string Sound = nameof(Sound);
        public const string StartUp = nameof(StartUp);
        public const string Sync = nameof(Sync);
        public const string TemplateGroup = nameof(TemplateGroup);
        public const string TheGreenBow = nameof(TheGreenBow);
        public const string ToolbarAlt = nameof(ToolbarAlt);
        public const string ToolbarCtrl = nameof(ToolbarCtrl);
        public const string ToolbarKeyboard = nameof(ToolbarKeyboard);
        public const string ToolbarKeyboardExtended = nameof(ToolbarKeyboardExtended);
        public const string ToolbarMicrophone = nameof(ToolbarMicrophone);
        public const string ToolbarMiddleClick = nameof(ToolbarMiddleClick);
        public const string ToolbarRightClick = nameof(ToolbarRightClick);
        public const string ToolbarShift = nameof(ToolbarShift);
        public const string ToolbarTouchpad = nameof(ToolbarTouchpad);
        public const string ToolbarWin = nameof(ToolbarWin);
        public const string Undo = nameof(Undo);
        public const string User = nameof(User);
        public const string VMRC = nameof(VMRC);
        public const string VPN = nameof(VPN);
        public const string Video = nameof(Video);
        public const string Visibility = nameof(Visibility);
    }
}
