// Stand-in for the maker's image library (Daldevel.Images): the colour palettes icons are drawn in, and the effects applied to them.
namespace Daldevel.RemoteDesktopManager.Managers
{
    public enum ImagePaletteType
    {
        Default,
        Circle,
        Connection,
        Contact,
        Credential,
        DataEntry,
        Document,
        Focus,
        Greyscale50,
        Group,
        IconColor,
        Information,
        Light,
        MacroOrTool,
        Material2Category,
        Material2Gray,
        PaletteBlack,
        PaletteBlue,
        PaletteForest,
        PaletteGreen,
        PaletteGrey,
        PaletteOrange,
        PalettePurple,
        PaletteRed,
        PaletteRoyal,
        PaletteYellow,
        Protocol,
        Rdm,
        SessionTool,
        Sync,
        Template,
        VPN,
        VpnApplication,
    }

    public enum ImageEffect
    {
        None,
    }
}
