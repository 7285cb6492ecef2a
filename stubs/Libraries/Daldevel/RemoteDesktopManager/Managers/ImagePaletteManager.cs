// Stand-in for the maker's image library (Daldevel.Images): the colour of each palette.
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ImagePaletteManager
    {
        private static readonly Dictionary<ImagePaletteType, int> Colors = new Dictionary<ImagePaletteType, int>
        {
            { ImagePaletteType.Default, 0x1E88E5 },
            { ImagePaletteType.Circle, 0x546E7A },
            { ImagePaletteType.Connection, 0x1E88E5 },
            { ImagePaletteType.Contact, 0x8E24AA },
            { ImagePaletteType.Credential, 0xF9A825 },
            { ImagePaletteType.DataEntry, 0x43A047 },
            { ImagePaletteType.Document, 0x6D4C41 },
            { ImagePaletteType.Focus, 0x00ACC1 },
            { ImagePaletteType.Greyscale50, 0x808080 },
            { ImagePaletteType.Group, 0xFBC02D },
            { ImagePaletteType.IconColor, 0x1565C0 },
            { ImagePaletteType.Information, 0x039BE5 },
            { ImagePaletteType.Light, 0xFFFFFF },
            { ImagePaletteType.MacroOrTool, 0x5E35B1 },
            { ImagePaletteType.Material2Category, 0x3949AB },
            { ImagePaletteType.Material2Gray, 0x757575 },
            { ImagePaletteType.PaletteBlack, 0x212121 },
            { ImagePaletteType.PaletteBlue, 0x1E88E5 },
            { ImagePaletteType.PaletteForest, 0x2E7D32 },
            { ImagePaletteType.PaletteGreen, 0x7CB342 },
            { ImagePaletteType.PaletteGrey, 0x9E9E9E },
            { ImagePaletteType.PaletteOrange, 0xFB8C00 },
            { ImagePaletteType.PalettePurple, 0x8E24AA },
            { ImagePaletteType.PaletteRed, 0xE53935 },
            { ImagePaletteType.PaletteRoyal, 0x283593 },
            { ImagePaletteType.PaletteYellow, 0xFDD835 },
            { ImagePaletteType.Protocol, 0x1E88E5 },
            { ImagePaletteType.Rdm, 0xC62828 },
            { ImagePaletteType.SessionTool, 0x5E35B1 },
            { ImagePaletteType.Sync, 0x00897B },
            { ImagePaletteType.Template, 0x78909C },
            { ImagePaletteType.VPN, 0x00796B },
            { ImagePaletteType.VpnApplication, 0x00796B },
        };

        /// <summary>
        /// The opaque colour of the palette.
        /// </summary>
        public static Color GetPaletteColorAsColor(ImagePaletteType paletteType)
        {
            return Color.FromArgb(unchecked((int)0xFF000000) | Colors[paletteType]);
        }

        /// <summary>
        /// "RRGGBB", with a leading '#' when withHash is set.
        /// </summary>
        public static string ToHexColor(Color color, bool withHash) => color.ToHex(withHash);
    }
}
