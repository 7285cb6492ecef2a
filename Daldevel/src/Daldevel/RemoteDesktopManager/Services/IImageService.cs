/*
 * Declares the image contract that is resolved from the service container. It exposes large and
 * small ImageList properties and a running image index. It returns default large and small images
 * for each connection-type enum, and SVG names. It also returns images keyed by connection,
 * connection ID, index, file name or raw bytes. Other members fetch favicons, convert images to
 * bytes, and report a connection's palette type or image index. LoadConnectionImages takes no
 * arguments and returns nothing.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ImageService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IImageService : IService
    {
        /// <summary>
        /// Large and small images are held in separate ImageList instances that are exposed
        /// read-only.
        /// </summary>
        ImageList LargeImageList { get; }
        int RunningImageIndex { get; }
        ImageList SmallImageList { get; }
        Daldevel.Drawing.Color GetColorFromImageName(string imageName);
        /// <summary>
        /// There are eight large-image overloads, one per enum: ConnectionType,
        /// ContactConnectionType, DataEntryConnectionType, DocumentConnectionType,
        /// GroupConnectionType, CredentialResolverConnectionType, SessionToolConnectionType and
        /// VPNApplication. Each is paired with a subtype string. The compiler picks the overload
        /// from the enum type of the first argument.
        /// </summary>
        Daldevel.Drawing.Image GetDefaultLargeImage(ConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultLargeImage(ContactConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultLargeImage(DataEntryConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultLargeImage(DocumentConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultLargeImage(GroupConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultLargeImage(CredentialResolverConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultLargeImage(SessionToolConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultLargeImage(VPNApplication connectionType, string connectionSubType);
        /// <summary>
        /// The small-image overloads mirror the eight large-image ones, enum for enum.
        /// </summary>
        Daldevel.Drawing.Image GetDefaultSmallImage(ConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultSmallImage(ContactConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultSmallImage(DataEntryConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultSmallImage(DocumentConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultSmallImage(GroupConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultSmallImage(CredentialResolverConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultSmallImage(SessionToolConnectionType connectionType, string connectionSubType);
        Daldevel.Drawing.Image GetDefaultSmallImage(VPNApplication connectionType, string connectionSubType);
        /// <summary>
        /// Unlike the image overloads, this one takes only ConnectionType and adds a master subtype
        /// string.
        /// </summary>
        string GetDefaultSvgName(ConnectionType connectionType, string connectionSubType, string connectionMasterSubType);
        /// <summary>
        /// The caller supplies the image to fall back on. timeout defaults to 2000 when omitted.
        /// </summary>
        Daldevel.Drawing.Image GetFavicon(string website, Daldevel.Drawing.Image defaultImage, int timeout = 2000);
        Daldevel.Drawing.Image GetImage(string fileName, int defaultWidth);
        Daldevel.Drawing.Image GetImageByConnectionID(string connectionID);
        /// <summary>
        /// deviceDPI is an optional nullable int, so callers may leave it out.
        /// </summary>
        Daldevel.Drawing.Image GetImageFromImageBytes(byte[] imageBytes, int size, int? deviceDPI = null);
        byte[] GetImageBytes(Daldevel.Drawing.Image image);
        /// <summary>
        /// selected defaults to false.
        /// </summary>
        int GetImageIndex(Connection connection, bool selected = false);
        /// <summary>
        /// The palette type is available from a whole connection or from just its ConnectionType.
        /// </summary>
        ImagePaletteType GetImagePaletteType(Connection connection);
        ImagePaletteType GetImagePaletteType(ConnectionType connectionType);
        /// <summary>
        /// Large and small images can each be fetched by connection or by an int index.
        /// </summary>
        Daldevel.Drawing.Image GetLargeImage(Connection connection);
        Daldevel.Drawing.Image GetLargeImage(int index);
        Daldevel.Drawing.Image GetSmallImage(Connection connection);
        Daldevel.Drawing.Image GetSmallImage(int index);
        string GetSvgName(Connection connection);
        bool IsDefaultColoredImage(Connection connection);
        void LoadConnectionImages();
    }
}
