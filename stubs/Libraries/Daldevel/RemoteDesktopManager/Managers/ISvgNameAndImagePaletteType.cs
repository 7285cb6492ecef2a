// Stand-in for the maker's image library (Daldevel.Images): anything drawn from a bundled SVG icon in a palette colour.
namespace Daldevel.RemoteDesktopManager.Managers
{
    public interface ISvgNameAndImagePaletteType
    {
        ImagePaletteType ImagePaletteType { get; }

        string SvgName { get; }
    }
}
