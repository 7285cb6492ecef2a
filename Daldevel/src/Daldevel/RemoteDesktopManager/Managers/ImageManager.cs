/*
 * Resolves the images shown for connections and other entries, and keeps an index-addressed cache
 * of them for a small and a large image list. LoadConnectionImages clears everything and inserts
 * fixed entries, one entry per type descriptor and the custom images of loaded connections. It
 * then bulk-loads the cache into SmallImageList and LargeImageList, so one integer index names the
 * same image in the cache and in both lists. GetImageIndex and GetAddOnImageIndex turn a
 * connection into such an index by building a string key, while the GetSmallImage, GetLargeImage
 * and GetDefault* methods return image objects directly by walking a priority of linked, named,
 * embedded and type-default images. Selected variants are stored as copies under a second key with
 * a deferred tint handed to the image lists. Favicons fetched over HTTP are memoized in a separate
 * dictionary that Clear leaves alone.
 */
#nullable enable
using Android.Content.Res;
using ARDP = Android.Resource.Drawable;
using ARGD = Android.Graphics.Drawables;
using ARGC = Android.Graphics.Color;
using ARO = Android.Opengl;
using Android.Graphics.Drawables;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Extensions;
using Daldevel.RemoteDesktopManager.Services;
using DevoImage = Daldevel.Drawing.Image;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ImageManager
    {
        /// <summary>
        /// These indices are positions fixed by LoadConnectionImages. After Clear it adds the
        /// group, running, not-found and group-root pairs in that order, each followed by its
        /// selected copy, giving 0 and 1, 2 and 3, 4 and 5, 6 and 7. They hold only while those
        /// four pairs are inserted first and none of their images is null, because AddImageInCache
        /// drops a pair with a null image and every later entry would then move down.
        /// </summary>
        public const int GroupImageIndex = 0;
        public const int GroupRootImageIndex = 6;
        public const int NotFoundImageIndex = 4;
        public const int RunningImageIndex = 2;
        public const int SelectedGroupImageIndex = 1;
        public const int SelectedGroupRootImageIndex = 7;
        public const int SelectedNotFoundImageIndex = 5;
        public const int SelectedRunningImageIndex = 3;
        /// <summary>
        /// Prefixes keep the type names of the different descriptor families apart inside the
        /// single cachedImageKeys dictionary; the main ConnectionType descriptors use no prefix.
        /// Keys are compared after ToUpper, so case never distinguishes two entries.
        /// </summary>
        private const string ContactKeyPrefix = "Contact_";
        private const string CredentialResolverKeyPrefix = "CredentialResolver_";
        private const string DataEntryKeyPrefix = "DataEntry_";
        private const string DocumentKeyPrefix = "Doc_";
        /// <summary>
        /// The fixed entries start with an underscore, which none of the family prefixes does, so
        /// they stay apart from keys built from prefixes and enum names.
        /// </summary>
        private const string GroupImageKey = "_Group";
        private const string GroupKeyPrefix = "Group_";
        private const string GroupRootImageKey = "_GroupRoot";
        private const string NotFoundImageKey = "_NotFound";
        private const string RunningImageKey = "_Running";
        private const string SessionToolKeyPrefix = "SessionTool_";
        private const string SyncKeyPrefix = "Sync_";
        private const string VPNKeyPrefix = "VPN_";

        /// <summary>
        /// Parallel to cachedSmallImages and cachedLargeImages: the entry at each index is the
        /// transform handed to the image lists with that image, null for plain entries and
        /// tintWhite for selected copies made by AddImageInCache. All three lists must be appended
        /// and cleared together so that an index from cachedImageKeys addresses the same entry in
        /// each.
        /// </summary>
        private static readonly List<Func<DevoImage, DevoImage>> cachedImageDeferredActions;
        /// <summary>
        /// Maps an upper-cased key to an index into the three parallel lists. Selected variants sit
        /// under the same key with -SELECTED appended, and custom images use the connection's
        /// ImageMD5 as their key.
        /// </summary>
        private static readonly Dictionary<string, int> cachedImageKeys;
        private static readonly List<DevoImage> cachedLargeImages;
        private static readonly List<DevoImage> cachedSmallImages;
        /// <summary>
        /// Memo of fetched favicons keyed by the favicon address built in GetFavicon. Failed
        /// fetches store the caller's default image so they are not attempted again, and nothing in
        /// this class removes entries.
        /// </summary>
        private static readonly Dictionary<string, DevoImage> faviconList;
        /// <summary>
        /// Deferred transform recorded for selected copies; it is passed alongside the image to the
        /// image lists' Add and AddRange, not applied when the copy is cached.
        /// </summary>
        private static readonly Func<DevoImage, DevoImage> tintWhite;

        #region Images

        public static DevoImage GetIconFromExtension(string extension, bool small, bool allowNoExtension = false)
        {
            return null;
        }

        /// <summary>
        /// Decodes bytes into an image bounded by the DPI-scaled size. SVG content, as judged by
        /// IsSvgBytes, is rendered through ConvertSvgToImage at the unscaled size; if that throws,
        /// the error is logged and the same bytes are tried as a raster image. Raster decoding is
        /// not wrapped in a try, so a failure in DevoImage.FromStream reaches the caller. Null or
        /// empty input returns null.
        /// </summary>
        public static DevoImage GetImageFromImageBytes(byte[] imageBytes, int size, int? deviceDPI = null)
        {
            if (!imageBytes.IsNullOrEmpty())
            {
                // realSize is whatever DpiManager.ScaleSize returns for size and deviceDPI; it
                // bounds only the raster resize below.
                var realSize = DpiManager.ScaleSize(size, deviceDPI);

                if (IsSvgBytes(imageBytes))
                {
                    try
                    {
                        return ConvertSvgToImage(System.Text.Encoding.UTF8.GetString(imageBytes), size);
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogDebug(ex);
                    }
                }

                using (var ms = new System.IO.MemoryStream(imageBytes))
                {
                    var result = DevoImage.FromStream(ms);

                    // Only images wider or taller than realSize are resized, to a realSize by
                    // realSize target. With realSize 32, a 64 by 20 bitmap is resized, while a 24
                    // by 24 bitmap is returned as decoded; small images are never enlarged.
                    if (result.Width > realSize || result.Height > realSize)
                    {
                        return Kernel.ImageUtilsService.ResizeImage(result, realSize, realSize);
                    }
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Reads the stream from its position to its end.
        /// </summary>
        public static DevoImage GetImageFromStream(System.IO.Stream stream)
        {
            using var buffer = new System.IO.MemoryStream();
            stream.CopyTo(buffer);
            var bytes = buffer.ToArray();
            // The byte count doubles as the size bound, so a 5000-byte stream allows up to
            // ScaleSize(5000) per side before any resize. The rest of the stream is buffered first
            // because GetImageFromImageBytes needs an array to test for SVG content.
            return GetImageFromImageBytes(bytes, bytes.Length);
        }

        public static DevoImage GetLargeImageByConnectionID(string connectionID)
        {
            // Only the data source engine is searched here, unlike GetImageByConnectionID, which
            // also tries the global engine. An unknown ID gives the generic session image in the
            // connection palette.
            var connection = EngineCurrencyManager.DataSourceEngine.FindConnection(connectionID);

            if (connection != null)
                return GetLargeImage(connection);

            return ImageResources.GetSvgLargeImage(SvgNames.Session, ImagePaletteType.Connection);
        }

        /// <summary>
        /// Checks whether imageName names the default large image of any descriptor for the given
        /// subtype, by comparing it with each default image's ImageName. An empty or null name
        /// gives false before any descriptor is asked.
        /// </summary>
        public static bool IsDefaultLargeImageByName(string imageName, string connectionSubType, IConnectionTypeDescriptor[] descriptors)
        {
            if (string.IsNullOrEmpty(imageName))
            {
                return false;
            }

            // Default large images carry a name ending in Large, so the suffix is added when
            // missing: Foo and FooLarge both become FooLarge before comparison.
            string imageNameWithSVGSuffix = imageName.EndsWith("Large") ? imageName : imageName + "Large";
            foreach (IConnectionTypeDescriptor descriptor in descriptors)
            {
                DevoImage defaultImage = descriptor.GetLargeImage(connectionSubType);

                if (defaultImage != null && defaultImage.ImageName == imageNameWithSVGSuffix)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Appends one small and large pair under key, plus a selected pair when addSelected is
        /// set, and records their index in cachedImageKeys. A pair with a null image is dropped
        /// entirely, and an existing key leaves the cache unchanged, so the first image registered
        /// under a key wins. Only the cache is touched; the image lists receive these entries later
        /// through the AddRange in LoadConnectionImages, or through direct adds by the caller.
        /// </summary>
        private static void AddImageInCache(DevoImage smallImage, DevoImage largeImage, string key, bool addSelected = false)
        {
            if (smallImage == null || largeImage == null)
            {
                return;
            }

            // Upper-casing here is what lets GetImageIndexFromCache and GetAddOnImageIndex match
            // keys whatever the casing of a type name or ImageMD5.
            key = key.ToUpper();

            if (!cachedImageKeys.ContainsKey(key))
            {
                cachedSmallImages.Add(smallImage);
                cachedLargeImages.Add(largeImage);
                // The null action marks the plain entry as needing no transform and keeps the
                // action list the same length as the two image lists.
                cachedImageDeferredActions.Add(null);

                // Count - 1 is the index just appended; the small list is read, but all three
                // lists have the same count at this point.
                cachedImageKeys.Add(key, cachedSmallImages.Count - 1);

                // The selected twin is only created together with a new base key; when the base
                // key already existed, nothing is added even if addSelected is set.
                if (addSelected)
                {
                    var selectedKey = key + "-SELECTED";
                    if (!cachedImageKeys.ContainsKey(selectedKey))
                    {
                        // The copies make the selected entry a separate image object from the
                        // plain one, and tintWhite is recorded as its deferred action. With key
                        // Group_X the plain pair lands at index n under GROUP_X and the copies at
                        // n + 1 under GROUP_X-SELECTED.
                        cachedSmallImages.Add(smallImage.Copy());
                        cachedLargeImages.Add(largeImage.Copy());
                        cachedImageDeferredActions.Add(tintWhite);

                        cachedImageKeys.Add(selectedKey, cachedSmallImages.Count - 1);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the empty caches and the four image lists once; the fields are readonly and the
        /// list properties have private setters, so Clear and LoadConnectionImages reuse these same
        /// instances. GroupSmall and GroupLarge are fetched here; LoadConnectionImages places them
        /// at GroupImageIndex and the group fallbacks return them.
        /// </summary>
        static ImageManager()
        {
            cachedImageDeferredActions = new List<Func<DevoImage, DevoImage>>();

            cachedImageKeys = new Dictionary<string, int>();
            cachedLargeImages = new List<DevoImage>();
            cachedSmallImages = new List<DevoImage>();
            faviconList = new Dictionary<string, DevoImage>();

            GroupSmall = ImageResources.GetSvgSmallImage(SvgNames.Folder, ImagePaletteType.Group);
            GroupLarge = ImageResources.GetSvgLargeImage(SvgNames.Folder, ImagePaletteType.Group);

            // The transform returns whatever ImageHelper.ChangeColorControls yields for the image
            // with the arguments null, 1f and null; it is only stored here and runs wherever the
            // image lists apply deferred actions.
            tintWhite = new Func<DevoImage, DevoImage>((image) =>
            {
                return ImageHelper.ChangeColorControls(image, null, 1f, null);
            });

            LargeImageList = new Core.Graphics.ImageList();
            SmallImageList = new Core.Graphics.ImageList();
            ShellLargeImageList = new Core.Graphics.ImageList();
            ShellSmallImageList = new Core.Graphics.ImageList();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Reads a tri-state setting on the current data source: Default defers to
        /// AllowCustomImageDefaultValue, True enables, and any other value disables.
        /// </summary>
        public static bool AllowCustomImage
        {
            get
            {
                if (ConnectionManager.DataSource.AllowCustomImage == DefaultBoolean.Default)
                    return ConnectionManager.DataSource.AllowCustomImageDefaultValue;

                return ConnectionManager.DataSource.AllowCustomImage == DefaultBoolean.True;
            }
        }

        public static DevoImage ApplicationLarge => ApplicationManager.Descriptor.ApplicationLarge;

        public static DevoImage ApplicationSmall => ApplicationManager.Descriptor.ApplicationSmall;

        public static DevoImage DashboardApplicationLarge
        {
            get { return ApplicationManager.Descriptor.DashboardApplicationLarge; }
        }

        public static DevoImage GroupLarge { get; private set; }

        public static DevoImage GroupSmall { get; private set; }

        public static Core.Graphics.ImageList LargeImageList { get; private set; }

        public static Core.Graphics.ImageList ShellLargeImageList { get; private set; }

        public static Core.Graphics.ImageList ShellSmallImageList { get; private set; }

        public static Core.Graphics.ImageList SmallImageList { get; private set; }

        #endregion

        /// <summary>
        /// Returns the cache index of an add-on connection's image, building and appending it on
        /// first use. The selected and plain forms use different keys and are created independently
        /// of each other. An empty subtype, or an add-on whose info is missing or has no SVG name,
        /// yields a not-found index without caching anything, so the same lookup runs again on the
        /// next call.
        /// </summary>
        public static int GetAddOnImageIndex(string connectionSubType, bool selected)
        {
            if (string.IsNullOrEmpty(connectionSubType))
            {
                return selected ? SelectedNotFoundImageIndex : NotFoundImageIndex;
            }

            // Example: subtype abc with selected set gives ADDON-ABC-SELECTED after the ToUpper
            // below. It is stored as a plain key in its own right, since AddImageInCache is called
            // with addSelected false, not as the twin of ADDON-ABC.
            string key = ConnectionType.AddOn.ToString() + "-" + connectionSubType;
            if (selected)
                key += "-selected";

            key = key.ToUpper();

            if (cachedImageKeys.ContainsKey(key))
            {
                return cachedImageKeys[key];
            }

            // The subtype is expected to be a Guid string; anything that fails to parse is looked
            // up as Guid.Empty through CreateGuid.
            var addon = AddOnManager.GetAddOnInfo(CreateGuid(connectionSubType));

            if (addon == null || addon.SvgName == null)
            {
                return selected ? SelectedNotFoundImageIndex : NotFoundImageIndex;
            }

            var large = ImageResources.GetSvgLargeImage(addon.SvgName, addon.ImagePaletteType);
            var small = ImageResources.GetSvgSmallImage(addon.SvgName, addon.ImagePaletteType);
            // For the selected form the resources are copied, so the selected entry does not share
            // image objects with the ones ImageResources returned.
            if (selected)
            {
                large = large.Copy();
                small = small.Copy();
            }
            AddImageInCache(small, large, key);
            // These entries go straight to the image lists, appended at the position
            // AddImageInCache just gave them, which keeps list positions and cache indices aligned
            // after the bulk load. The tint travels only with these Add calls; the action list
            // holds the null that AddImageInCache wrote for this key.
            SmallImageList.Images.Add(small, selected ? tintWhite : null);
            LargeImageList.Images.Add(large, selected ? tintWhite : null);

            return cachedImageKeys[key];
        }

        /// <summary>
        /// Decodes the bytes as UTF-8 and leaves the empty-content check to the string overload.
        /// </summary>
        public static DevoImage ConvertSvgToImage(byte[] svgImageRaw, int size)
        {
            return ConvertSvgToImage(System.Text.Encoding.UTF8.GetString(svgImageRaw), size);
        }

        /// <summary>
        /// Renders SVG text through ImageResources.SvgConverterService at the given size; null or
        /// empty text returns null. A fresh Guid string is used as the image name, so no two
        /// converted images share a name.
        /// </summary>
        static public DevoImage ConvertSvgToImage(string svgImageRaw, int size)
        {
            if (string.IsNullOrEmpty(svgImageRaw))
            {
                return null;
            }

            return ImageResources.SvgConverterService.Convert(svgImageRaw, Guid.NewGuid().ToString(), size);
        }

        /// <summary>
        /// Removes every square bracket from the name and hands the rest to
        /// CustomImageManager.ExtractColor, so a name written as [value] is read as value. Null or
        /// empty names give null.
        /// </summary>
        public static ARGC? GetColorFromImageName(string? imageName)
        {
            if (String.IsNullOrEmpty(imageName))
                return null;

            imageName = imageName.Replace("[", string.Empty).Replace("]", string.Empty);

            return CustomImageManager.ExtractColor(imageName);
        }

        /// <summary>
        /// Builds the type's default SVG recoloured with the colour held in the connection's
        /// ImageName. A null connection stops at the svgName check, because GetDefaultSvgName
        /// returns null for it, so connection is not dereferenced when null. Null is returned
        /// whenever no SVG name or no colour can be derived, which lets callers fall through to
        /// their next image source.
        /// </summary>
        public static DevoImage? GetDefaultColoredImage(Connection? connection, ImageSizeType imageType)
        {
            var svgName = GetDefaultSvgName(connection);

            if (string.IsNullOrEmpty(svgName))
                return null;

            var color = GetColorFromImageName(connection.ImageName);

            if (color == null)
                return null;

            return imageType == ImageSizeType.SmallImage ? ImageResources.GetSvgSmallImage(svgName, color) : ImageResources.GetSvgLargeImage(svgName, color);
        }

        /// <summary>
        /// The GetDefaultLargeImage and GetDefaultSmallImage overloads share one pattern: find the
        /// type in its family's manager and ask that descriptor for its image for the subtype, or
        /// fall back to a fixed SVG of the family when no descriptor matches.
        /// </summary>
        public static DevoImage? GetDefaultLargeImage(ContactConnectionType connectionType, string connectionSubType)
        {
            var type = ContactTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgLargeImage(SvgNames.Contact, ImagePaletteType.Contact);
            }

            return type.GetLargeImage(connectionSubType);
        }

        public static DevoImage? GetDefaultLargeImage(DataEntryConnectionType connectionType, string connectionSubType)
        {
            var type = DataEntryConnectionTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgLargeImage(SvgNames.Account, ImagePaletteType.DataEntry);
            }

            return type.GetLargeImage(connectionSubType);
        }

        /// <summary>
        /// Groups short-circuit to the shared GroupLarge image without consulting
        /// ConnectionTypeManager. When no descriptor matches, add-ons use their registered SVG if
        /// they have one and the information image otherwise, template groups get their own image,
        /// and any other unknown type gets the generic session image.
        /// </summary>
        public static DevoImage? GetDefaultLargeImage(ConnectionType connectionType, string connectionSubType)
        {
            if (connectionType == ConnectionType.Group)
                return GroupLarge;

            var type = ConnectionTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                if (connectionType == ConnectionType.AddOn)
                {
                    var addOnInfo = AddOnManager.GetAddOnInfo(CreateGuid(connectionSubType));

                    if (addOnInfo?.SvgName != null)
                        return ImageResources.GetSvgLargeImage(addOnInfo.SvgName, addOnInfo.ImagePaletteType);
                    else 
                        return ImageResources.GetSvgLargeImage(SvgNames.Information, ImagePaletteType.Information);
                }
                else
                {
                    if (connectionType == ConnectionType.TemplateGroup)
                        return ImageResources.GetSvgLargeImage(SvgNames.TemplateGroup, ImagePaletteType.Template);

                    return ImageResources.GetSvgLargeImage(SvgNames.Session, ImagePaletteType.Protocol);
                }
            }

            return type.GetLargeImage(connectionSubType);
        }

        public static DevoImage? GetDefaultLargeImage(SessionToolConnectionType connectionType, string connectionSubType)
        {
            var type = SessionToolTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgLargeImage(SvgNames.SessionTool, ImagePaletteType.SessionTool);
            }

            return type.GetLargeImage(connectionSubType);
        }

        /// <summary>
        /// A data entry with no types, or with more than one, gets the Default data-entry image;
        /// only an entry with exactly one type uses that type's descriptor, found by its
        /// DataEntryConnectionType and SubConnectionType. The connectionSubType argument, not the
        /// entry's own SubConnectionType, is what is then passed to GetLargeImage.
        /// </summary>
        public static DevoImage? GetDefaultLargeImage(DataEntryConnection? dataEntryConnection, string? connectionSubType = null)
        {
            if (dataEntryConnection == null || dataEntryConnection.ConnectionTypes.Count == 0)
                return GetDefaultLargeImage(DataEntryConnectionType.Default, string.Empty);

            if (dataEntryConnection.ConnectionTypes.Count > 1)
                return GetDefaultLargeImage(DataEntryConnectionType.Default, string.Empty);

            var type = DataEntryConnectionTypeManager.Find(dataEntryConnection.ConnectionTypes[0].DataEntryConnectionType, dataEntryConnection.ConnectionTypes[0].SubConnectionType);
            if (type == null)
            {
                return ImageResources.GetSvgLargeImage(SvgNames.Account, ImagePaletteType.DataEntry);
            }

            return type.GetLargeImage(connectionSubType);
        }

        public static DevoImage? GetDefaultLargeImage(CredentialResolverConnectionType connectionType, string? connectionSubType)
        {
            var type = CredentialTypeManager.Find(connectionType, connectionSubType, null);
            if (type == null)
            {
                return ImageResources.GetSvgLargeImage(SvgNames.Credentials, ImagePaletteType.Credential);
            }

            return type.GetLargeImage(connectionSubType);
        }

        public static DevoImage? GetDefaultLargeImage(DocumentConnectionType connectionType, string connectionSubType)
        {
            var type = DocumentTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgLargeImage(SvgNames.Document, ImagePaletteType.Document);
            }

            return type.GetLargeImage(connectionSubType);
        }

        public static DevoImage? GetDefaultLargeImage(GroupConnectionType connectionType, string connectionSubType)
        {
            var type = GroupConnectionTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return GroupLarge;
            }

            return type.GetLargeImage(connectionSubType);
        }

        public static DevoImage? GetDefaultLargeImage(SyncConnectionType connectionType, string connectionSubType, bool checkHdpi = true)
        {
            var type = SyncTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgLargeImage(SvgNames.Sync, ImagePaletteType.Connection);
            }

            return type.GetLargeImage(connectionSubType);
        }

        /// <summary>
        /// The VPN lookup goes through Kernel.VPNService and returns the descriptor's
        /// DefaultLargeImage, so the subtype only matters for which descriptor Find returns.
        /// </summary>
        public static DevoImage? GetDefaultLargeImage(VPNApplication connectionType, string? connectionSubType)
        {
            var type = Kernel.VPNService.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgLargeImage(SvgNames.VPN, ImagePaletteType.VPN);
            }

            return type.DefaultLargeImage;
        }

        public static DevoImage? GetDefaultSmallImage(VPNApplication connectionType, string? connectionSubType)
        {
            var type = Kernel.VPNService.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgSmallImage(SvgNames.VPN, ImagePaletteType.VPN);
            }

            return type.DefaultSmallImage;
        }

        public static DevoImage? GetDefaultSmallImage(ContactConnectionType connectionType, string connectionSubType)
        {
            var type = ContactTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgSmallImage(SvgNames.Contact, ImagePaletteType.Contact);
            }

            return type.GetSmallImage(connectionSubType);
        }

        public static DevoImage? GetDefaultSmallImage(DocumentConnectionType connectionType, string connectionSubType)
        {
            var type = DocumentTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgSmallImage(SvgNames.Document, ImagePaletteType.Document);
            }

            return type.GetSmallImage(connectionSubType);
        }

        public static DevoImage? GetDefaultSmallImage(GroupConnectionType connectionType, string connectionSubType)
        {
            var type = GroupConnectionTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return GroupSmall;
            }

            return type.GetSmallImage(connectionSubType);
        }

        public static DevoImage? GetDefaultSmallImage(SyncConnectionType connectionType, string connectionSubType)
        {
            var type = SyncTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgSmallImage(SvgNames.Sync, ImagePaletteType.Connection);
            }

            return type.GetSmallImage(connectionSubType);
        }

        public static DevoImage? GetDefaultSmallImage(DataEntryConnectionType connectionType, string connectionSubType)
        {
            var type = DataEntryConnectionTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgSmallImage(SvgNames.Account, ImagePaletteType.DataEntry);
            }

            return type.GetSmallImage(connectionSubType);
        }

        /// <summary>
        /// Follows the large-image overload for the fallback cases, but when exactly one type
        /// resolves it returns the descriptor's DefaultSmallImage, and connectionSubType plays no
        /// part.
        /// </summary>
        public static DevoImage? GetDefaultSmallImage(DataEntryConnection? dataEntryConnection, string? connectionSubType = null)
        {
            if (dataEntryConnection == null || dataEntryConnection.ConnectionTypes.Count == 0)
                return GetDefaultSmallImage(DataEntryConnectionType.Default, string.Empty);

            if (dataEntryConnection.ConnectionTypes.Count > 1)
                return GetDefaultSmallImage(DataEntryConnectionType.Default, string.Empty);

            var type = DataEntryConnectionTypeManager.Find(dataEntryConnection.ConnectionTypes[0].DataEntryConnectionType, dataEntryConnection.ConnectionTypes[0].SubConnectionType);

            if (type == null)
            {
                return ImageResources.GetSvgSmallImage(SvgNames.Account, ImagePaletteType.DataEntry);
            }

            return type.DefaultSmallImage;
        }

        public static DevoImage? GetDefaultSmallImage(ConnectionType connectionType, string connectionSubType)
        {
            if (connectionType == ConnectionType.Group)
                return GroupSmall;

            var type = ConnectionTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                if (connectionType == ConnectionType.AddOn)
                {
                    var addOnInfo = AddOnManager.GetAddOnInfo(CreateGuid(connectionSubType));
                    if (addOnInfo?.SvgName != null)
                        return ImageResources.GetSvgSmallImage(addOnInfo.SvgName, addOnInfo.ImagePaletteType);
                    else
                        return ImageResources.GetSvgSmallImage(SvgNames.Information, ImagePaletteType.Information);
                }
                else
                {
                    if (connectionType == ConnectionType.TemplateGroup)
                        return ImageResources.GetSvgSmallImage(SvgNames.TemplateGroup, ImagePaletteType.Template);
                    else
                        return ImageResources.GetSvgSmallImage(SvgNames.Session, ImagePaletteType.Protocol);
                }
            }

            return type.GetSmallImage(connectionSubType);
        }

        public static DevoImage? GetDefaultSmallImage(SessionToolConnectionType connectionType, string connectionSubType)
        {
            var type = SessionToolTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return ImageResources.GetSvgSmallImage(SvgNames.SessionTool, ImagePaletteType.SessionTool);
            }

            return type.GetSmallImage(connectionSubType);
        }

        public static DevoImage? GetDefaultSmallImage(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            var type = CredentialTypeManager.Find(connectionType, connectionSubType, null);
            if (type == null)
            {
                return ImageResources.GetSvgSmallImage(SvgNames.Credentials, ImagePaletteType.Credential);
            }

            return type.GetSmallImage(connectionSubType);
        }

        /// <summary>
        /// Uses the first of the entry's types even when there are several, unlike the image
        /// overloads, which fall back to Default in that case; connectionSubType is not read. An
        /// unmatched type yields the generic data-entry SVG name.
        /// </summary>
        public static string? GetDefaultSvgName(DataEntryConnection? dataEntryConnection, string? connectionSubType)
        {
            if (dataEntryConnection == null || dataEntryConnection.ConnectionTypes.Count == 0)
                return GetDefaultSvgName(DataEntryConnectionType.Default, string.Empty);

            var type = DataEntryConnectionTypeManager.Find(dataEntryConnection.ConnectionTypes[0].DataEntryConnectionType, dataEntryConnection.ConnectionTypes[0].SubConnectionType);

            if (type == null)
                return SvgNames.DataEntry;

            return type.SvgName;
        }

        public static string? GetDefaultSvgName(VPNApplication connectionType, string? connectionSubType)
        {
            var type = VPNManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return SvgNames.VPN;
            }

            return type.GetSvgName(connectionSubType);
        }
   
        public static string? GetDefaultSvgName(SyncConnectionType connectionType, string connectionSubType)
        {
            var type = SyncTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return SvgNames.Sync;
            }

            return type.GetSvgName(connectionSubType);
        }

        public static string? GetDefaultSvgName(ContactConnectionType connectionType, string? connectionSubType)
        {
            var type = ContactTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return SvgNames.Contact;
            }

            return type.GetSvgName(connectionSubType);
        }

        public static string? GetDefaultSvgName(DocumentConnectionType connectionType, string? connectionSubType)
        {
            var type = DocumentTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return SvgNames.Document;
            }

            return type.GetSvgName(connectionSubType);
        }

        public static string? GetDefaultSvgName(GroupConnectionType connectionType, string connectionSubType)
        {
            var type = GroupConnectionTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return SvgNames.Folder;
            }

            return type.GetSvgName(connectionSubType);
        }

        public static string? GetDefaultSvgName(DataEntryConnectionType connectionType, string connectionSubType)
        {
            var type = DataEntryConnectionTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return SvgNames.DataEntry;
            }

            return type.GetSvgName(connectionSubType);
        }

        /// <summary>
        /// Same lookup as the two-argument data-entry overload: null or typeless entries go through
        /// the Default type, otherwise the first type decides.
        /// </summary>
        public static string? GetDefaultSvgName(DataEntryConnection? dataEntryConnection)
        {
            if (dataEntryConnection == null || dataEntryConnection.ConnectionTypes.Count == 0)
                return GetDefaultSvgName(DataEntryConnectionType.Default, string.Empty);

            var type = DataEntryConnectionTypeManager.Find(dataEntryConnection.ConnectionTypes[0].DataEntryConnectionType, dataEntryConnection.ConnectionTypes[0].SubConnectionType);

            if (type == null)
                return SvgNames.DataEntry;

            return type.SvgName;
        }

        /// <summary>
        /// Resolution order matches GetDefaultSmallImage for ConnectionType: groups give the folder
        /// name outright, a found descriptor supplies the name for the subtype, and unknown
        /// add-ons, template groups and other types get fixed names.
        /// </summary>
        public static string? GetDefaultSvgName(ConnectionType connectionType, string connectionSubType)
        {
            if (connectionType == ConnectionType.Group)
                return SvgNames.Folder;

            var type = ConnectionTypeManager.Find(connectionType, connectionSubType);

            if (type == null)
            {
                if (connectionType == ConnectionType.AddOn)
                {
                    var addOnInfo = AddOnManager.GetAddOnInfo(CreateGuid(connectionSubType));

                    if (addOnInfo?.SvgName != null)
                        return addOnInfo.SvgName;
                    else
                        return SvgNames.Information;
                }
                else
                {
                    if (connectionType == ConnectionType.TemplateGroup)
                        return SvgNames.TemplateGroup;
                    else
                        return SvgNames.Session;
                }
            }

            return type.GetSvgName(connectionSubType);
        }

        public static string? GetDefaultSvgName(SessionToolConnectionType connectionType, string connectionSubType)
        {
            var type = SessionToolTypeManager.Find(connectionType, connectionSubType);
            if (type == null)
            {
                return SvgNames.SessionTool;
            }

            return type.GetSvgName(connectionSubType);
        }

        public static string? GetDefaultSvgName(CredentialResolverConnectionType connectionType, string connectionSubType)
        {
            var type = CredentialTypeManager.Find(connectionType, connectionSubType, null);
            if (type == null)
            {
                return SvgNames.Credentials;
            }

            return type.GetSvgName(connectionSubType);
        }

        /// <summary>
        /// Routes by connectionType, converting connectionMasterSubType from its string form into
        /// the matching family enum through the To* extension methods and passing connectionSubType
        /// as the subtype. Groups go through the group family here instead of the folder shortcut
        /// of the two-argument overload, and types outside the listed families ignore
        /// connectionMasterSubType.
        /// </summary>
        public static string? GetDefaultSvgName(ConnectionType connectionType, string connectionSubType, string connectionMasterSubType)
        {
            switch (connectionType)
            {
                case ConnectionType.Contact:
                {
                    return GetDefaultSvgName(connectionMasterSubType.ToContactConnectionType(), connectionSubType);
                }
                case ConnectionType.CredentialEntry:
                {
                    return GetDefaultSvgName(connectionMasterSubType.ToCredentialResolverConnectionType(), connectionSubType);
                }
                case ConnectionType.VPN:
                {
                    return GetDefaultSvgName(connectionMasterSubType.ToVPNApplication(), connectionSubType);
                }
                case ConnectionType.Document:
                {
                    return GetDefaultSvgName(connectionMasterSubType.ToDocumentConnectionType(), connectionSubType);
                }
                case ConnectionType.Group:
                {
                    return GetDefaultSvgName(connectionMasterSubType.ToGroupConnectionType(), connectionSubType);
                }
                case ConnectionType.Sync:
                {
                    return GetDefaultSvgName(connectionMasterSubType.ToSyncConnectionType(), connectionSubType);
                }
                case ConnectionType.Tools:
                {
                    return GetDefaultSvgName(connectionMasterSubType.ToSessionToolConnectionType(), connectionSubType);
                }
                case ConnectionType.DataEntry:
                {
                    return GetDefaultSvgName(connectionMasterSubType.ToDataEntryConnectionType(), connectionSubType);
                }
                default:
                {
                    return GetDefaultSvgName(connectionType, connectionSubType);
                }
            }
        }

        /// <summary>
        /// Picks the SVG name from the part of the connection that describes its type: each family
        /// reads its own detail object, such as MetaInformation, Credentials or VPN, for type and
        /// subtype, and the rest use ConnectionType with ConnectionSubType. GetDefaultColoredImage
        /// relies on the null result for a null connection.
        /// </summary>
        public static string? GetDefaultSvgName(Connection? connection)
        {
            if (connection == null)
                return null;

            // This check runs before the switch, so a connection whose DataEntry reports
            // Credential as its common type takes the data-entry name whatever its ConnectionType
            // is.
            if (connection.DataEntry.CommonConnectionType() == DataEntryConnectionType.Credential)
                return GetDefaultSvgName(connection.DataEntry, connection.ConnectionSubType);

            switch (connection.ConnectionType)
            {
                case ConnectionType.Contact:
                {
                    return GetDefaultSvgName(connection.MetaInformation.ContactType, connection.MetaInformation.ConnectionSubType);
                }
                case ConnectionType.CredentialEntry:
                {
                    return GetDefaultSvgName(connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);
                }
                case ConnectionType.VPN:
                {
                    return GetDefaultSvgName(connection.VPN.Application, connection.VPN.ApplicationSubType);
                }
                case ConnectionType.Document:
                {
                    return GetDefaultSvgName(connection.Document.DocumentType, connection.Document.ConnectionSubType);
                }
                case ConnectionType.Group:
                {
                    return GetDefaultSvgName(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);
                }
                case ConnectionType.Sync:
                {
                    return GetDefaultSvgName(connection.Sync.SyncType, connection.Sync.ConnectionSubType);
                }
                case ConnectionType.Tools:
                {
                    return GetDefaultSvgName(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);
                }
                case ConnectionType.DataEntry:
                {
                    return GetDefaultSvgName(connection.DataEntry);
                }
                default:
                {
                    return GetDefaultSvgName(connection.ConnectionType, connection.ConnectionSubType);
                }
            }
        }

        /// <summary>
        /// Fetches a website's favicon with a request timeout in milliseconds and memoizes the
        /// outcome per favicon address. Any failure after that address is built, whether in the
        /// request, the response or decoding, stores defaultImage for it, so later calls return
        /// that image without a network request, even when they pass a different default.
        /// </summary>
        public static DevoImage GetFavicon(string website, DevoImage defaultImage, int timeout = 2000)
        {
            string url = string.Empty;

            // about:blank returns the default without touching the cache or the network.
            if (website == "about:blank")
                return defaultImage;

            try
            {
                // new Uri throws for text that is not an absolute URI; that exception reaches the
                // catch below while url is still empty, so nothing is memoized and the default is
                // returned.
                if (string.IsNullOrEmpty(new Uri(website).ToString()))
                {
                    return null;
                }
                var uri = new UriBuilder(website);

                // Setting Path replaces the whole path, so any page on a host maps to favicon.ico
                // at the root of that host, and all pages of one host share one memo entry.
                uri.Path = "favicon.ico";
                url = uri.Uri.ToString();

                if (faviconList.TryGetValue(url, out var image))
                    return image;

                // WebRequest.Create picks the handler from the address scheme, and Timeout bounds
                // the synchronous GetResponse call below.
                var req = System.Net.WebRequest.Create(url);
                req.Timeout = timeout;

                using (var stream = req.GetResponse().GetResponseStream())
                {
                    // A null response stream is memoized as the default image, the same as a
                    // failed request.
                    if (stream == null)
                    {
                        faviconList.Add(url, defaultImage);
                        return defaultImage;
                    }
                    else
                        try
                        {
                            // Decoding errors are swallowed here and replaced by the default
                            // image, which is then memoized like a real favicon.
                            image = GetImageFromStream(stream);
                        }
                        catch
                        {
                            image = defaultImage;
                        }

                    faviconList.Add(url, image);
                    return image;
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);

                // url is only non-empty once the favicon address was built, so failures while
                // parsing the website are not memoized and are retried on the next call.
                if (!string.IsNullOrEmpty(url))
                    faviconList.Add(url, defaultImage);
                return defaultImage;
            }
        }

        public static DevoImage GetImage(string fileName, int defaultWidth)
        {
            return DoGetImage(fileName, defaultWidth);
        }

        /// <summary>
        /// Decodes raw bytes: null gives null, SVG content is rendered at DpiManager.ScaleSize(32),
        /// and other content is decoded with no resize. Unlike GetImageFromImageBytes, a raster
        /// decoding failure is logged and turned into null instead of reaching the caller; SVG
        /// conversion errors are not caught here.
        /// </summary>
        public static DevoImage GetImage(byte[] bytes)
        {
            if (bytes == null)
            {
                return null;
            }
            else if (IsSvgBytes(bytes))
            {
                return ConvertSvgToImage(bytes, DpiManager.ScaleSize(32));
            }
            else
            {
                try
                {
                    using (var stream = new System.IO.MemoryStream(bytes))
                    {
                        return DevoImage.FromStream(stream);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.LogDebugErrorWithoutErrorHandling(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Looks in the data source engine first and then in the global engine; an unknown ID falls
        /// back to the application's small icon instead of a connection image.
        /// </summary>
        public static DevoImage GetImageByConnectionID(string connectionID)
        {
            var connection = EngineCurrencyManager.DataSourceEngine.FindConnection(connectionID) ??
                EngineCurrencyManager.GlobalEngine.FindConnection(connectionID);

            if (connection != null)
                return GetSmallImage(connection);

            return ApplicationSmall;
        }

        public static byte[] GetImageBytes(DevoImage image)
        {
            return image.ToByteArray();
        }

        /// <summary>
        /// Maps a connection family to its palette; every type not listed, add-ons included, gets
        /// the general Connection palette.
        /// </summary>
        public static ImagePaletteType GetImagePaletteType(ConnectionType connectionType)
        {
            switch (connectionType)
            {
                case ConnectionType.Contact:
                {
                    return ImagePaletteType.Contact;
                }
                case ConnectionType.CredentialEntry:
                {
                    return ImagePaletteType.Credential;
                }
                case ConnectionType.VPN:
                {
                    return ImagePaletteType.VPN;
                }
                case ConnectionType.Document:
                {
                    return ImagePaletteType.Document;
                }
                case ConnectionType.Group:
                {
                    return ImagePaletteType.Group;
                }
                case ConnectionType.Sync:
                {
                    return ImagePaletteType.Sync;
                }
                case ConnectionType.Tools:
                {
                    return ImagePaletteType.SessionTool;
                }
                case ConnectionType.DataEntry:
                {
                    return ImagePaletteType.DataEntry;
                }
                default:
                {
                    return ImagePaletteType.Connection;
                }
            }
        }

        /// <summary>
        /// Same mapping as the ConnectionType overload, read from connection.ConnectionType; a null
        /// connection gets the Connection palette.
        /// </summary>
        public static ImagePaletteType GetImagePaletteType(Connection? connection)
        {
            if (connection == null)
                return ImagePaletteType.Connection;

            switch (connection.ConnectionType)
            {
                case ConnectionType.Contact:
                {
                    return ImagePaletteType.Contact;
                }
                case ConnectionType.CredentialEntry:
                {
                    return ImagePaletteType.Credential;
                }
                case ConnectionType.VPN:
                {
                    return ImagePaletteType.VPN;
                }
                case ConnectionType.Document:
                {
                    return ImagePaletteType.Document;
                }
                case ConnectionType.Group:
                {
                    return ImagePaletteType.Group;
                }
                case ConnectionType.Sync:
                {
                    return ImagePaletteType.Sync;
                }
                case ConnectionType.Tools:
                {
                    return ImagePaletteType.SessionTool;
                }
                case ConnectionType.DataEntry:
                {
                    return ImagePaletteType.DataEntry;
                }
                default:
                {
                    return ImagePaletteType.Connection;
                }
            }
        }

        /// <summary>
        /// Returns the index used with SmallImageList and LargeImageList for a connection, or -1
        /// for null. Custom images are tried first unless DisableCustomImages is set, then add-on
        /// images, then the type-default key. Default coloured images skip the custom branch and
        /// are found through their type key, which GetConnectionDefaultImageKey extends with the
        /// image name.
        /// </summary>
        public static int GetImageIndex(Connection? connection, bool selected = false)
        {
            if (connection == null)
                return -1;

            if (!OptionManager.Options.DisableCustomImages)
                if (connection.HasImage || ((!IsDefaultColoredImage(connection)) && !string.IsNullOrEmpty(connection.ImageName)))
                {
                    // Custom images are cached under ImageMD5. Embedded images were cached by
                    // LoadConnectionImages without a selected twin, so the selected form is only
                    // requested for named custom images, and an embedded image shows its plain
                    // entry even when selected.
                    var customImageKey = GetImageIndexFromCache(connection.ImageMD5, !connection.HasImage && selected);
                
                    // A miss comes back as one of the not-found indices, which is the signal to
                    // fall through to the type image instead of showing the placeholder.
                    if (customImageKey != NotFoundImageIndex && customImageKey != SelectedNotFoundImageIndex)
                        return customImageKey;
                }

            // Add-ons get no entries from LoadConnectionImages; GetAddOnImageIndex builds them on
            // demand.
            if(connection.ConnectionType == ConnectionType.AddOn)
            {
                return ImageManager.GetAddOnImageIndex(connection.ConnectionSubType, selected);
            }

            // Example: a Sync connection of type T with subtype s gives the key Sync_T-s, so the
            // lookup tries SYNC_T-S and then the descriptor entry SYNC_T registered by
            // LoadConnectionImages, each with -SELECTED appended when selected.
            return GetImageIndexFromCache(GetConnectionDefaultImageKey(connection), selected);
        }

        /// <summary>
        /// Resolves a connection's large image by priority: a linked custom image found by
        /// CustomImageID in CustomImageManager.Images, then ImageName (a default coloured image, a
        /// custom large image, or an image looked up by that name), then the embedded Image bytes,
        /// then the family default. Each step that yields nothing falls through to the next, and
        /// linked and embedded bytes are bounded at 32 before DPI scaling.
        /// </summary>
        public static DevoImage GetLargeImage(Connection connection)
        {
            if (connection == null)
                return null;

            if (connection.HasLinkedImage)
            {
                var connectionImage = CustomImageManager.Images.FirstOrDefault(x => x.ID == connection.CustomImageID.ToGuid());

                if (connectionImage != null)
                    return GetImageFromImageBytes(connectionImage.CustomImage.Image, 32);
            }

            if (!string.IsNullOrEmpty(connection.ImageName))
            {
                if (IsDefaultColoredImage(connection))
                {
                    var image = GetDefaultColoredImage(connection, ImageSizeType.LargeImage);

                    if (image != null)
                        return image;
                }
                else
                {
                    var image = CustomImageManager.LoadCustomLargeImage(connection.ImageName);

                    // When the custom image store has nothing under that name,
                    // DevoImage.GetImageNamed is tried with the same name; the small-image path
                    // has no such second lookup.
                    if (image == null)
                        image = DevoImage.GetImageNamed(connection.ImageName);

                    if (image != null)
                        return image;
                }
            }

            if (connection.HasImage)
                return GetImageFromImageBytes(connection.Image, 32);

            // Type defaults read the family's own type and subtype fields, the same fields that
            // GetDefaultSvgName and GetConnectionDefaultImageKey read.
            switch (connection.ConnectionType)
            {
                case ConnectionType.CredentialEntry:
                {
                    return GetDefaultLargeImage(connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);
                }
                case ConnectionType.VPN:
                {
                    return GetDefaultLargeImage(connection.VPN.Application, connection.VPN.ApplicationSubType);
                }
                case ConnectionType.Contact:
                {
                    return GetDefaultLargeImage(connection.MetaInformation.ContactType, connection.MetaInformation.ConnectionSubType);
                }
                case ConnectionType.Document:
                {
                    return GetDefaultLargeImage(connection.Document.DocumentType, connection.Document.ConnectionSubType);
                }
                case ConnectionType.Tools:
                {
                    return GetDefaultLargeImage(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);
                }
                case ConnectionType.Group:
                {
                    return GetDefaultLargeImage(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);
                }
                case ConnectionType.Sync:
                {
                    return GetDefaultLargeImage(connection.Sync.SyncType, connection.Sync.ConnectionSubType);
                }
                case ConnectionType.DataEntry:
                {
                    return GetDefaultLargeImage(connection.DataEntry, connection.ConnectionSubType);
                }
                default:
                {
                    return GetDefaultLargeImage(connection.ConnectionType, connection.ConnectionSubType);
                }
            }
        }

        /// <summary>
        /// Returns the cached large image at an index from cachedImageKeys, or null when the index
        /// is negative or past the end. Selected entries come back as the stored copy; their
        /// deferred action is not applied here.
        /// </summary>
        public static DevoImage? GetLargeImage(int index)
        {
            if (index < 0 || cachedLargeImages.Count <= index)
            {
                return null;
            }
            return cachedLargeImages[index];
        }

        /// <summary>
        /// Only linked and embedded images have a medium form, bounded at 24; connections using
        /// named, coloured or type-default images get null, so callers need a fallback of their
        /// own.
        /// </summary>
        public static DevoImage? GetMediumImage(Connection connection)
        {
            if (connection == null)
                return null;

            if (connection.HasLinkedImage)
            {
                var connectionImage = CustomImageManager.Images.FirstOrDefault(x => x.ID == connection.CustomImageID.ToGuid());

                if (connectionImage != null)
                    return GetImageFromImageBytes(connectionImage.CustomImage.Image, 24);
            }

            if (connection.HasImage)
                return GetImageFromImageBytes(connection.Image, 24);
            return null;
        }

        public static int GetShellLargeImageIndex(string fileName)
        {
            return GetShellImageIndex(fileName);
        }

        public static int GetShellSmallImageIndex(string fileName)
        {
            return GetShellImageIndex(fileName);
        }

        /// <summary>
        /// Small-image counterpart of GetLargeImage for an index, with the same bounds check and
        /// the same untransformed selected entries.
        /// </summary>
        public static DevoImage? GetSmallImage(int index)
        {
            if (index < 0 || cachedSmallImages.Count <= index)
            {
                return null;
            }
            return cachedSmallImages[index];
        }

        /// <summary>
        /// Same priority as GetLargeImage for a connection, with a bound of 16, except that a named
        /// custom image CustomImageManager cannot load falls straight through to the embedded and
        /// default images.
        /// </summary>
        public static DevoImage? GetSmallImage(Connection connection)
        {
            if (connection == null)
                return null;
            
            if (connection.HasLinkedImage)
            {
                var connectionImage = CustomImageManager.Images.FirstOrDefault(x => x.ID == connection.CustomImageID.ToGuid());

                if (connectionImage != null)
                    return GetImageFromImageBytes(connectionImage.CustomImage.Image, 16);
            }

            if (!string.IsNullOrEmpty(connection.ImageName))
            {
                if (IsDefaultColoredImage(connection))
                {
                    var image = GetDefaultColoredImage(connection, ImageSizeType.SmallImage);

                    if (image != null)
                        return image;
                }
                else
                {
                    var image = CustomImageManager.LoadCustomSmallImage(connection.ImageName);

                    if (image != null)
                        return image;
                }
            }
            
            if (connection.HasImage)
                return GetImageFromImageBytes(connection.Image, 16);

            switch (connection.ConnectionType)
            {
                case ConnectionType.Contact:
                {
                    return GetDefaultSmallImage(connection.MetaInformation.ContactType, connection.MetaInformation.ConnectionSubType);
                }
                case ConnectionType.CredentialEntry:
                {
                    return GetDefaultSmallImage(connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);
                }
                case ConnectionType.VPN:
                {
                    return GetDefaultSmallImage(connection.VPN.Application, connection.VPN.ApplicationSubType);
                }
                case ConnectionType.Document:
                {
                    return GetDefaultSmallImage(connection.Document.DocumentType, connection.Document.ConnectionSubType);
                }
                case ConnectionType.Group:
                {
                    return GetDefaultSmallImage(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);
                }
                case ConnectionType.Sync:
                {
                    return GetDefaultSmallImage(connection.Sync.SyncType, connection.Sync.ConnectionSubType);
                }
                case ConnectionType.Tools:
                {
                    return GetDefaultSmallImage(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);
                }
                case ConnectionType.DataEntry:
                {
                    return GetDefaultSmallImage(connection.DataEntry, connection.ConnectionSubType);
                    }
                default:
                {
                    return GetDefaultSmallImage(connection.ConnectionType, connection.ConnectionSubType);
                }
            }
        }

        /// <summary>
        /// Finds an image by name in an image collection and returns its position, or -1 for a null
        /// collection, an empty name or no image of that name.
        /// </summary>
        public static int GetSmallImageIndex(Core.Graphics.ImageCollection imageList, string name)
        {
            if (imageList == null || string.IsNullOrEmpty(name))
                return -1;

            var image = imageList[name];
            
            if (image == null)
                return -1;

            return imageList.IndexOf(image);
        }

        /// <summary>
        /// Returns the SVG name behind the connection's current image: the custom SVG name for a
        /// named image that is not coloured, the type default when the connection carries no linked
        /// or embedded image (this includes default coloured images, which reuse the type's SVG),
        /// and null when a bitmap image is in use.
        /// </summary>
        public static string? GetSvgName(Connection? connection)
        {
            if (connection == null)
                return null;
            
            if (!string.IsNullOrEmpty(connection.ImageName) && !IsDefaultColoredImage(connection))
            {
                return CustomImageManager.GetCustomSvgName(connection.ImageName);
            }
            else if (!connection.HasLinkedImage && !connection.HasImage)
            {
                return GetDefaultSvgName(connection);
            }

            return null;
        }

        public static bool IsDefaultColoredImage(Connection? connection)
        {
            if (connection == null)
                return false;

            return IsDefaultColoredImage(connection.ImageName);
        }

        /// <summary>
        /// A name starting with an opening square bracket marks a type-default SVG recoloured by
        /// the bracketed value, as read by GetColorFromImageName; any other ImageName is treated as
        /// a custom image name.
        /// </summary>
        public static bool IsDefaultColoredImage(string? imageName)
        {
            if (string.IsNullOrEmpty(imageName))
                return false;

            return imageName.StartsWith("[");
        }

        /// <summary>
        /// Returns true on the first descriptor whose large image for the subtype equals image
        /// under DevoImage's == operator; a null image or null descriptors give false.
        /// </summary>
        public static bool IsDefaultLargeImage(DevoImage image, string connectionSubType, IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null || image == null)
                return false;

            foreach (var descriptor in descriptors)
            {
                if (descriptor.GetLargeImage(connectionSubType) == image)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Small-image counterpart of IsDefaultLargeImage, typed to the ConnectionTypeDescriptor
        /// class instead of the interface.
        /// </summary>
        public static bool IsDefaultSmallImage(DevoImage image, string connectionSubType, ConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null || image == null)
                return false;

            foreach (var descriptor in descriptors)
            {
                if (descriptor.GetSmallImage(connectionSubType) == image)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Recognises SVG content by its leading bytes: more than 10 bytes, 60 as the first byte
        /// and 63 or 115 as the second. Anything else, short arrays included, is treated as raster
        /// data by the callers.
        /// </summary>
        public static bool IsSvgBytes(byte[] imageBytes)
        {
            return imageBytes != null &&
                imageBytes.Length > 10 &&
                imageBytes[0] == 60 &&
                (imageBytes[1] == 63 || imageBytes[1] == 115);
        }

        /// <summary>
        /// Rebuilds the whole index space from scratch. Order matters: Clear first, the four fixed
        /// pairs next so their positions match the public index constants, then one entry with its
        /// selected twin per descriptor of each family, then connection images if the UI is
        /// initialized, and the bulk load into the image lists last. Duplicate keys are ignored, so
        /// an earlier registration wins over a later one with the same key.
        /// </summary>
        public static void LoadConnectionImages()
        {
            Clear();

            // Indices 0 and 1; the group images are the ones fetched in the static constructor.
            AddImageInCache(GroupSmall, GroupLarge, GroupImageKey, true);

            AddImageInCache(ImageResources.GetSvgSmallImage(SvgNames.Focus, ImagePaletteType.Focus), ImageResources.GetSvgLargeImage(SvgNames.Focus, ImagePaletteType.Focus), RunningImageKey, true);

            AddImageInCache(ImageResources.GetSvgSmallImage(SvgNames.AddOn, ImagePaletteType.Connection), ImageResources.GetSvgLargeImage(SvgNames.AddOn, ImagePaletteType.Connection), NotFoundImageKey, true);

            AddImageInCache(ImageResources.GetSvgSmallImage(SvgNames.Root, ImagePaletteType.Group), ImageResources.GetSvgLargeImage(SvgNames.Root, ImagePaletteType.Group), GroupRootImageKey, true);

            foreach (var connTypeDesc in ConnectionTypeManager.Descriptors)
            {
                // Main connection types use the bare enum name. Connection keys add -subtype, and
                // GetImageIndexFromCache falls back to this bare name when the subtype-specific
                // key is missing.
                string key = connTypeDesc.ConnectionType.ToString();

                AddImageInCache(connTypeDesc.GetSmallImage(null), connTypeDesc.GetLargeImage(null), key, true);
            }

            foreach (var sessiontoolTypeDesc in SessionToolTypeManager.Descriptors)
            {
                string key = SessionToolKeyPrefix + sessiontoolTypeDesc.ConnectionType.ToString();

                AddImageInCache(sessiontoolTypeDesc.GetSmallImage(null), sessiontoolTypeDesc.GetLargeImage(null), key, true);
            }

            foreach (var credentialsTypeDesc in CredentialTypeManager.Descriptors)
            {
                string key = CredentialResolverKeyPrefix + credentialsTypeDesc.ConnectionType.ToString();

                AddImageInCache(credentialsTypeDesc.GetSmallImage(null), credentialsTypeDesc.GetLargeImage(null), key, true);
            }

            foreach (var vpnTypeDesc in VPNManager.Descriptors)
            {
                // VPN descriptors are the only family whose key includes the subtype, giving
                // VPN_App-Sub, so each VPN subtype can have an entry that
                // GetConnectionDefaultImageKey matches exactly.
                string key = VPNKeyPrefix + vpnTypeDesc.Application.ToString();

                if (!string.IsNullOrEmpty(vpnTypeDesc.ApplicationSubType))
                    key += "-" + vpnTypeDesc.ApplicationSubType;

                AddImageInCache(vpnTypeDesc.DefaultSmallImage, vpnTypeDesc.DefaultLargeImage, key, true);
            }

            foreach (var dataEntryTypeDesc in DataEntryConnectionTypeManager.Descriptors)
            {
                string key = DataEntryKeyPrefix + dataEntryTypeDesc.ConnectionType.ToString();

                AddImageInCache(dataEntryTypeDesc.GetSmallImage(null), dataEntryTypeDesc.GetLargeImage(null), key, true);
            }

            foreach (var groupTypeDesc in GroupConnectionTypeManager.Descriptors)
            {
                string key = GroupKeyPrefix + groupTypeDesc.ConnectionType.ToString();

                AddImageInCache(groupTypeDesc.GetSmallImage(null), groupTypeDesc.GetLargeImage(null), key, true);
            }

            foreach (var syncTypeDesc in SyncTypeManager.Descriptors)
            {
                string key = SyncKeyPrefix + syncTypeDesc.ConnectionType.ToString();
                AddImageInCache(syncTypeDesc.GetSmallImage(null), syncTypeDesc.GetLargeImage(null), key, true);
            }

            foreach (var documentTypeDesc in DocumentTypeManager.Descriptors)
            {
                string key = DocumentKeyPrefix + documentTypeDesc.ConnectionType.ToString();

                AddImageInCache(documentTypeDesc.GetSmallImage(null), documentTypeDesc.GetLargeImage(null), key, true);
            }

            foreach (var contactTypeDesc in ContactTypeManager.Descriptors)
            {
                string key = ContactKeyPrefix + contactTypeDesc.ConnectionType.ToString();

                AddImageInCache(contactTypeDesc.GetSmallImage(null), contactTypeDesc.GetLargeImage(null), key, true);
            }

            // Connection images are only gathered once the UI service reports initialization;
            // before that only the fixed and type entries exist. Private connections and the
            // global vault are included only when loaded or supported.
            if (Kernel.UIService.Initialized)
            {
                LoadConnectionImages(ConnectionManager.Connections);

                if (PrivateConnectionManager.IsLoaded)
                {
                    LoadConnectionImages(PrivateConnectionManager.Connections);
                }

                if (DataSourceManager.CurrentUIDataSource.IsGlobalVaultSupported)
                {
                    LoadConnectionImages(EngineCurrencyManager.GlobalEngine.Connections);
                }
            }

            // One action array serves both AddRange calls, position for position, so entry i in
            // each list receives the action recorded for cache index i.
            var deferredActions = cachedImageDeferredActions.ToArray();

            SmallImageList.Images.AddRange(cachedSmallImages.ToArray(), deferredActions);
            LargeImageList.Images.AddRange(cachedLargeImages.ToArray(), deferredActions);
        }

        /// <summary>
        /// Empties both image lists and all cache collections together; clearing only some would
        /// leave cached indices pointing at wrong or missing list entries. The favicon memo is
        /// kept.
        /// </summary>
        private static void Clear()
        {
            LargeImageList.Images.Clear();
            SmallImageList.Images.Clear();

            cachedSmallImages.Clear();
            cachedLargeImages.Clear();
            cachedImageDeferredActions.Clear();
            cachedImageKeys.Clear();
        }

        /// <summary>
        /// Parses a Guid string, returning Guid.Empty for null, empty or malformed input instead of
        /// throwing.
        /// </summary>
        static private Guid CreateGuid(string stringGuid)
        {
            if (!Guid.TryParse(stringGuid, out Guid guid))
                guid = Guid.Empty;

            return guid;
        }

        /// <summary>
        /// Loads a bitmap from a file path after expanding variables in it. An empty path, a
        /// missing file, a .ico file, or any extension other than .jpg, .png and .bmp gives null;
        /// the extension test ignores case.
        /// </summary>
        private static DevoImage DoGetImage(string fileName, int defaultWidth)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            fileName = VariableManager.ExpandVariables(fileName);

            if (!System.IO.File.Exists(fileName))
            {
                return null;
            }

            switch (System.IO.Path.GetExtension(fileName).ToLower())
            {
                case ".ico":
                {
                    return null; // Do not convert a ICO in Bitmap
                }
                case ".jpg":
                case ".png":
                case ".bmp":
                {
                    // The file is opened read-only with FileShare.Read, so other readers may hold
                    // it too; GetImageFromStream buffers it fully before the stream is disposed.
                    using (var inputFile = new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                    {
                        return GetImageFromStream(inputFile);
                    }
                }
                default:
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds the cache key of a connection's type-default image: a family prefix with the
        /// family's type name, then -subtype when there is one, then the raw ImageName for default
        /// coloured images. LoadConnectionImages keys coloured images with this same method, which
        /// is how a coloured connection finds its own entry in GetImageIndex.
        /// </summary>
        private static string GetConnectionDefaultImageKey(Connection connection)
        {
            string prefix, suffix;

            switch (connection.ConnectionType)
            {
                case ConnectionType.Contact:
                {
                    prefix = ImageManager.ContactKeyPrefix + connection.MetaInformation.ContactType.ToString();
                    suffix = connection.MetaInformation.ConnectionSubType;
                    break;
                }
                case ConnectionType.CredentialEntry:
                {
                    prefix = ImageManager.CredentialResolverKeyPrefix + connection.Credentials.CredentialType.ToString();
                    suffix = connection.Credentials.ConnectionSubType;
                    break;
                }
                case ConnectionType.VPN:
                {
                    prefix = ImageManager.VPNKeyPrefix + connection.VPN.Application.ToString();
                    suffix = connection.VPN.ApplicationSubType;
                    break;
                }
                case ConnectionType.Document:
                {
                    prefix = ImageManager.DocumentKeyPrefix + connection.Document.DocumentType.ToString();
                    suffix = connection.Document.ConnectionSubType;
                    break;
                }
                case ConnectionType.Group:
                {
                    prefix = ImageManager.GroupKeyPrefix + connection.GroupDetails.GroupType.ToString();
                    suffix = connection.GroupDetails.ConnectionSubType;
                    break;
                }
                case ConnectionType.Sync:
                {
                    prefix = ImageManager.SyncKeyPrefix + connection.Sync.SyncType.ToString();
                    suffix = connection.Sync.ConnectionSubType;
                    break;
                }
                case ConnectionType.Tools:
                {
                    prefix = ImageManager.SessionToolKeyPrefix + connection.Tools.ConnectionType.ToString();
                    suffix = connection.Tools.ConnectionSubType;
                    break;
                }
                case ConnectionType.DataEntry:
                {
                    // A data entry without types uses the Default type and no subtype; otherwise
                    // only the first type counts.
                    if (connection.DataEntry.ConnectionTypes.Count < 1)
                    {
                        prefix = ImageManager.DataEntryKeyPrefix + DataEntryConnectionType.Default.ToString();
                        suffix = string.Empty;
                    }
                    else
                    {
                        prefix = ImageManager.DataEntryKeyPrefix + connection.DataEntry.ConnectionTypes[0].DataEntryConnectionType.ToString();
                        suffix = connection.DataEntry.ConnectionTypes[0].SubConnectionType;
                    }
                    break;
                }
                default:
                {
                    prefix = connection.ConnectionType.ToString();
                    suffix = connection.ConnectionSubType;
                    break;
                }
            }

            if (!string.IsNullOrEmpty(suffix))
                prefix += "-" + suffix;

            // The image name is appended with no separator, so each colour gets its own entry:
            // Group_T with subtype s and image name [c] gives Group_T-s[c].
            if (IsDefaultColoredImage(connection))
                prefix += connection.ImageName;


            return prefix;
        }

        /// <summary>
        /// Looks a key up in cachedImageKeys after ToUpper, trying the full key first and then the
        /// part before the first hyphen, with the selected suffix added to both candidates. A miss
        /// returns the not-found index for the requested state.
        /// </summary>
        private static int GetImageIndexFromCache(string? key, bool selected)
        {
            var firstPartKey = string.Empty;

            // Example: key Sync_T-s[c] with selected set gives the candidates SYNC_T-S[C]-SELECTED
            // and SYNC_T-SELECTED; a key with no hyphen has only the exact candidate.
            int index = key.IndexOf('-');
            if(index >= 0)
            {
                firstPartKey = key.Substring(0, index);
                if (selected)
                    firstPartKey += "-selected";

                firstPartKey = firstPartKey.ToUpper();
            }

            if (selected)
                key += "-selected";

            key = key.ToUpper();

            if (cachedImageKeys.TryGetValue(key, out var index1))
            {
                return index1;
            }
            else if (!string.IsNullOrEmpty(firstPartKey) && cachedImageKeys.TryGetValue(firstPartKey, out var index2))
            {
                return index2;
            }

            return selected ? SelectedNotFoundImageIndex : NotFoundImageIndex;
        }

        /// <summary>
        /// Indexes shell icons by file extension, so all files with one extension share an entry;
        /// the extension includes its dot and is empty for names without one. A new extension is
        /// added only when both icon sizes are available; otherwise -1 comes back without caching,
        /// as it does for an empty name.
        /// </summary>
        private static int GetShellImageIndex(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return -1;
            }

            var extension = System.IO.Path.GetExtension(fileName);
            var key = extension;

            if (!ShellSmallImageList.Images.ContainsKey(key))
            {
                var largeImage = GetIconFromExtension(extension, true, true);

                var smallImage = GetIconFromExtension(extension, false, true);

                if (largeImage != null && smallImage != null)
                {
                    largeImage.ImageName = key;
                    smallImage.ImageName = key;

                    ShellSmallImageList.Images.Add(largeImage);
                    ShellLargeImageList.Images.Add(smallImage);
                }
                else
                    return -1;
            }

            return ShellSmallImageList.Images.IndexOfKey(key);
        }

        /// <summary>
        /// Caches the custom images of a set of connections and their direct children; deeper
        /// descendants are not visited. Embedded images are keyed by ImageMD5 without a selected
        /// twin, default coloured names by GetConnectionDefaultImageKey and named custom images by
        /// ImageMD5, both of those with selected twins. Connections sharing a key share the first
        /// image cached for it.
        /// </summary>
        private static void LoadConnectionImages(Connection[] connections)
        {
            if (connections == null)
            {
                return;
            }

            List<Connection> allConnections = new List<Connection>();

            foreach (var connection in connections)
            {
                allConnections.Add(connection);

                foreach (var childConnection in connection.Children)
                {
                    allConnections.Add(childConnection);
                }
            }

            // With custom images disabled nothing is cached here, matching GetImageIndex, which
            // then skips its custom branch.
            if (OptionManager.Options.DisableCustomImages)
                return;

            foreach (var connection in allConnections)
            {
                if (connection.HasImage || !string.IsNullOrEmpty(connection.ImageName))
                {
                    if (connection.HasImage)
                    {
                        var image = GetImageFromImageBytes(connection.Image, 32);

                        // The same 32-bounded object is stored as both small and large, so both
                        // index accessors return it for embedded images. If decoding yields null,
                        // AddImageInCache stores nothing.
                        AddImageInCache(image, image, connection.ImageMD5);
                    }
                    else if (!string.IsNullOrEmpty(connection.ImageName))
                    {
                        if (IsDefaultColoredImage(connection))
                        {
                            string key = GetConnectionDefaultImageKey(connection);
                            AddImageInCache(GetDefaultColoredImage(connection, ImageSizeType.SmallImage), GetDefaultColoredImage(connection, ImageSizeType.LargeImage), key, true);
                        }
                        else
                        {
                            var smallImage = CustomImageManager.LoadCustomSmallImage(connection.ImageName);
                            var largeImage = CustomImageManager.LoadCustomLargeImage(connection.ImageName);
                            
                            AddImageInCache(smallImage, largeImage, connection.ImageMD5, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Renders SVG text into named images, one conversion at a time per instance.
        /// </summary>
        public class SvgConverterService : ISvgConverterService
        {
            /// <summary>
            /// Serializes conversions from every thread calling this instance.
            /// </summary>
            private readonly object svgLock = new object();

            public DevoImage ApplyEffect(DevoImage image, Drawing.Color palette, ImageEffect effect)
            {
                return image;
            }

            /// <summary>
            /// Returns the rendered image with ImageName set to name; ConvertSvgToImage passes a
            /// fresh Guid string as that name.
            /// </summary>
            public DevoImage Convert(string svgText, string name, int size)
            {
                lock (svgLock)
                {
                    DevoImage? img = null;
                    // img is read after Invoke returns, so a result is only returned if
                    // ThreadManager.Invoke runs the delegate to completion before returning;
                    // otherwise the method returns null.
                    ThreadManager.Invoke(() =>
                    {
                        img = ImageHelper.CreateImageFromSVGContent(svgText, size);
                        img.ImageName = name;
                    });
                    return img;
                }
            }
        }
    }
}
#nullable restore
