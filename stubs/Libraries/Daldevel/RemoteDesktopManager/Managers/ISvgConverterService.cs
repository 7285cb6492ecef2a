// Stand-in for the maker's image library (Daldevel.Images): the platform renderer that turns SVG text into images.
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public interface ISvgConverterService
    {
        Image ApplyEffect(Image image, Color palette, ImageEffect effect);

        /// <summary>
        /// Renders the SVG as a square image of the given size, named name.
        /// </summary>
        Image Convert(string svgText, string name, int size);
    }
}
