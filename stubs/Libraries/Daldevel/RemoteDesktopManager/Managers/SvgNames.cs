// Stand-in for the maker's image library (Daldevel.Images): the names of the bundled SVG icons.
namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class SvgNames
    {
        public const string Account = "Account";

        public const string AddOn = "AddOn";

        public const string AmmyyAdmin = "AmmyyAdmin";

        public const string ApplicationRDM = "ApplicationRDM";

        public const string ArrowDownMedium = "ArrowDownMedium";

        public const string ArrowLeftMedium = "ArrowLeftMedium";

        public const string ArrowRightMedium = "ArrowRightMedium";

        public const string ArrowUpMedium = "ArrowUpMedium";

        public const string AzureStorage = "AzureStorage";

        public const string Clipboard = "Clipboard";

        public const string Contact = "Contact";

        public const string Copy = "Copy";

        public const string Credentials = "Credentials";

        public const string Curtains = "Curtains";

        public const string Cut = "Cut";

        public const string DataEntry = "DataEntry";

        public const string Document = "Document";

        public const string Drive = "Drive";

        public const string Explorer = "Explorer";

        public const string Focus = "Focus";

        public const string Folder = "Folder";

        public const string Hardware = "Hardware";

        public const string Import = "Import";

        public const string Information = "Information";

        public const string Keyboard = "Keyboard";

        public const string KeyboardBackspace = "KeyboardBackspace";

        public const string KeyboardRedo = "KeyboardRedo";

        public const string KeyboardReturn = "KeyboardReturn";

        public const string Memory = "Memory";

        public const string MoreVertical = "MoreVertical";

        public const string Network = "Network";

        public const string NoImage = "NoImage";

        public const string OpenWeb = "OpenWeb";

        public const string Paste = "Paste";

        public const string Printer = "Printer";

        public const string Processor = "Processor";

        public const string Root = "Root";

        public const string SecureCRT = "SecureCRT";

        public const string SerialPort = "SerialPort";

        public const string Session = "Session";

        public const string SessionTool = "SessionTool";

        public const string Share = "Share";

        public const string Sound = "Sound";

        public const string StartUp = "StartUp";

        public const string Sync = "Sync";

        public const string TemplateGroup = "TemplateGroup";

        public const string TheGreenBow = "TheGreenBow";

        public const string ToolbarAlt = "ToolbarAlt";

        public const string ToolbarCtrl = "ToolbarCtrl";

        public const string ToolbarKeyboard = "ToolbarKeyboard";

        public const string ToolbarKeyboardExtended = "ToolbarKeyboardExtended";

        public const string ToolbarMicrophone = "ToolbarMicrophone";

        public const string ToolbarMiddleClick = "ToolbarMiddleClick";

        public const string ToolbarRightClick = "ToolbarRightClick";

        public const string ToolbarShift = "ToolbarShift";

        public const string ToolbarTouchpad = "ToolbarTouchpad";

        public const string ToolbarWin = "ToolbarWin";

        public const string Undo = "Undo";

        public const string User = "User";

        public const string VMRC = "VMRC";

        public const string VPN = "VPN";

        public const string Video = "Video";

        public const string Visibility = "Visibility";
    }
}
