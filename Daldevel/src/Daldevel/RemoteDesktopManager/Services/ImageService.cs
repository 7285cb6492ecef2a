/*
 * Exposes the image catalogue through IImageService by forwarding each member to the static
 * ImageManager, so every instance sees the same image lists and indexes. The many
 * GetDefaultLargeImage and GetDefaultSmallImage overloads differ only in the enum type of their
 * first argument, and the compiler uses that type to choose the matching manager overload. Apart
 * from forwarding, the only logic here turns an empty color result into null.
 */
using Android.Graphics;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ImageService : IImageService
    {
        /// <summary>
        /// Read from the manager on every access rather than cached, so a caller always gets
        /// whatever list the manager holds at that moment.
        /// </summary>
        public ImageList LargeImageList => RemoteDesktopManager.Managers.ImageManager.LargeImageList;

        /// <summary>
        /// Also read live from the manager; this class stores no index.
        /// </summary>
        public int RunningImageIndex => RemoteDesktopManager.Managers.ImageManager.RunningImageIndex;

        public string ServiceName => "ImageService";

        public ImageList SmallImageList => RemoteDesktopManager.Managers.ImageManager.SmallImageList;

        /// <summary>
        /// Translates the manager's nullable result. When HasValue is false the method returns
        /// null, and otherwise it returns the contained value, so an unmatched image name reaches
        /// callers as null rather than as a default color.
        /// </summary>
        public Daldevel.Drawing.Color GetColorFromImageName(string imageName)
        {
            var result = RemoteDesktopManager.Managers.ImageManager.GetColorFromImageName(imageName);
            if (!result.HasValue)
                return null;

            return result.Value;
        }

        /// <summary>
        /// Overload resolution happens at compile time on the static type of connectionType. A
        /// caller holding one of the other enum types reaches its own overload below, and each of
        /// those forwards to the manager overload for the same type. connectionSubType is passed
        /// unchanged in all of them.
        /// </summary>
        public Daldevel.Drawing.Image GetDefaultLargeImage(ConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
        }

        public Daldevel.Drawing.Image GetDefaultLargeImage(ContactConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
        }

        public Daldevel.Drawing.Image GetDefaultLargeImage(DataEntryConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
        }
        public Daldevel.Drawing.Image GetDefaultLargeImage(DocumentConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
        }
        public Daldevel.Drawing.Image GetDefaultLargeImage(GroupConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
        }
        public Daldevel.Drawing.Image GetDefaultLargeImage(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
        }

        public Daldevel.Drawing.Image GetDefaultLargeImage(SessionToolConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
        }

        public Daldevel.Drawing.Image GetDefaultLargeImage(VPNApplication connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
        }

        /// <summary>
        /// Mirrors the GetDefaultLargeImage overload set one for one, with the same enum types and
        /// the same subtype argument, but forwards to the manager's small-image variants.
        /// </summary>
        public Daldevel.Drawing.Image GetDefaultSmallImage(ConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
        }

        public Daldevel.Drawing.Image GetDefaultSmallImage(ContactConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
        }

        public Daldevel.Drawing.Image GetDefaultSmallImage(DataEntryConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
        }
        public Daldevel.Drawing.Image GetDefaultSmallImage(DocumentConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
        }
        public Daldevel.Drawing.Image GetDefaultSmallImage(GroupConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
        }
        public Daldevel.Drawing.Image GetDefaultSmallImage(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
        }

        public Daldevel.Drawing.Image GetDefaultSmallImage(SessionToolConnectionType connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
        }

        public Daldevel.Drawing.Image GetDefaultSmallImage(VPNApplication connectionType, string connectionSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
        }

        /// <summary>
        /// Unlike the image overloads, this one takes only ConnectionType and adds a third
        /// argument, connectionMasterSubType, which is forwarded along with the subtype.
        /// </summary>
        public string GetDefaultSvgName(ConnectionType connectionType, string connectionSubType, string connectionMasterSubType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetDefaultSvgName(connectionType, connectionSubType, connectionMasterSubType);
        }

        /// <summary>
        /// defaultImage and the timeout, which is 2000 when omitted, are handed to the manager
        /// untouched; this class does no fetching or timing itself.
        /// </summary>
        public Daldevel.Drawing.Image GetFavicon(string website, Daldevel.Drawing.Image defaultImage, int timeout = 2000)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetFavicon(website, defaultImage, timeout);
        }

        public Daldevel.Drawing.Image GetImage(string fileName, int defaultWidth)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetImage(fileName, defaultWidth);
        }

        public Daldevel.Drawing.Image GetImageByConnectionID(string connectionID)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetImageByConnectionID(connectionID);
        }
        /// <summary>
        /// deviceDPI defaults to null and is forwarded as is, so whatever happens when it is absent
        /// is decided by the manager.
        /// </summary>
        public Daldevel.Drawing.Image GetImageFromImageBytes(byte[] imageBytes, int size, int? deviceDPI = null)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetImageFromImageBytes(imageBytes, size, deviceDPI);
        }
        /// <summary>
        /// Takes an image and returns bytes, the opposite direction to GetImageFromImageBytes
        /// above; both forward to the manager.
        /// </summary>
        public byte[] GetImageBytes(Daldevel.Drawing.Image image)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetImageBytes(image);
        }

        public int GetImageIndex(Connection connection, bool selected = false)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetImageIndex(connection, false);
        }

        /// <summary>
        /// Two overloads: this one takes a whole connection and the next takes only a
        /// ConnectionType, and each forwards to the manager overload of the same shape.
        /// </summary>
        public RemoteDesktopManager.Managers.ImagePaletteType GetImagePaletteType(Connection connection)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetImagePaletteType(connection);
        }

        public RemoteDesktopManager.Managers.ImagePaletteType GetImagePaletteType(ConnectionType connectionType)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetImagePaletteType(connectionType);
        }

        public Daldevel.Drawing.Image GetLargeImage(Connection connection)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetLargeImage(connection);
        }

        /// <summary>
        /// The int overloads here and in GetSmallImage look images up by index instead of by
        /// connection; GetImageIndex and RunningImageIndex also expose int indexes from the same
        /// manager.
        /// </summary>
        public Daldevel.Drawing.Image GetLargeImage(int index)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetLargeImage(index);
        }

        public Daldevel.Drawing.Image GetSmallImage(Connection connection)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetSmallImage(connection);
        }

        public Daldevel.Drawing.Image GetSmallImage(int index)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetSmallImage(index);
        }

        public string GetSvgName(Connection connection)
        {
            return RemoteDesktopManager.Managers.ImageManager.GetSvgName(connection);
        }

        public bool IsDefaultColoredImage(Connection connection)
        {
            return RemoteDesktopManager.Managers.ImageManager.IsDefaultColoredImage(connection);
        }

        /// <summary>
        /// Takes no arguments and returns nothing, so its whole effect happens inside the manager;
        /// the list and index members above read manager state on each access.
        /// </summary>
        public void LoadConnectionImages()
        {
            RemoteDesktopManager.Managers.ImageManager.LoadConnectionImages();
        }

    }
}
