/*
 * Defines loading custom images by name in a small and a large form, reading an image's colour as
 * hex text, and saving an entry's image; the alias makes Image mean Daldevel.Drawing.Image, not
 * System.Drawing's type.
 */
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Data;
using Daldevel.RemoteDesktopManager.Managers;
using System.Drawing;
using Image = Daldevel.Drawing.Image;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="CustomImageService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ICustomImageService : IService
    {
        string GetCustomImageColorHex(string imageName);
        Image LoadCustomLargeImage(string imageName);
        Image LoadCustomSmallImage(string imageName);
        void SaveImage(Connection connection, bool cacheOnly = false);
    }
}
