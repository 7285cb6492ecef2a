/*
 * Maps image names to coloured SVG icons and back. A static constructor builds an ordered list of
 * colour definitions (name, palette type, hex colour) and a table of connection type descriptors
 * keyed by "SYS_" plus the type ID. A coloured image name is a base SVG name with a colour name
 * added, such as "ServerRed". The Extract and Get methods split such names by searching the
 * definitions in order, while "SYS_" names are looked up in the descriptor table instead. Loading
 * pulls the base SVG from embedded resources into ImageResources when needed, replaces its #000000
 * and #010101 colours with the definition's hex and converts it at 32 or 16 pixels scaled for DPI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Graphics;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Resources;
using Application = Android.App.Application;
using Color = Android.Graphics.Color;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class CustomImageManager
    {
        public const string DotSvg = ".svg";
        public const string LargeImageSuffix = "Large";
        public const string ResourceAssemblyPath = "Resources.Images.Svg.";
        public const string SmallImageSuffix = "Small";
        public const string SystemPrefix = "SYS_";

        /// <summary>
        /// Returns a new array on each call, so callers cannot add or remove definitions, though
        /// each element is still the shared, mutable instance.
        /// </summary>
        public static CustomImageColorDefinition[] Definitions => definitions.ToArray();

        public static Connection[] Images => EngineCurrencyManager.GlobalEngine.GlobalCustomImages;

        /// <summary>
        /// Ties a colour name to a palette type; the starting colour comes from ImagePaletteManager
        /// for that palette.
        /// </summary>
        public class CustomImageColorDefinition
        {
            public CustomImageColorDefinition(string name, ImagePaletteType imagePaletteType)
            {
                Name = name;
                ImagePaletteType = imagePaletteType;
                Color = ImagePaletteManager.GetPaletteColorAsColor(imagePaletteType);
            }

            public Daldevel.Drawing.Color Color
            {
                get { return color; }
                // Setting Color also recomputes ColorHex, so the pair stays consistent as long as
                // changes go through this setter rather than through ColorHex directly.
                set
                {
                    color = value;
                    ColorHex = ImagePaletteManager.ToHexColor(value, false);
                }
            }

            public string ColorHex { get; set; }

            public ImagePaletteType ImagePaletteType { get; set; }

            public string Name { get; private set; }

            private Daldevel.Drawing.Color color;
        }

        private static readonly List<CustomImageColorDefinition> definitions = new List<CustomImageColorDefinition>();

        /// <summary>
        /// Static field initializers, including definitions and descriptors, run before this body,
        /// so AddDefinition and AddDescriptor can use them here.
        /// </summary>
        static CustomImageManager()
        {
            // Order matters: the name lookups below return the first definition whose name
            // matches, so Black, added last, only wins when no earlier colour name appears.
            AddDefinition("Blue", ImagePaletteType.PaletteBlue);
            AddDefinition("Forest", ImagePaletteType.PaletteForest);
            AddDefinition("Green", ImagePaletteType.PaletteGreen);
            AddDefinition("Grey", ImagePaletteType.PaletteGrey);
            AddDefinition("Orange", ImagePaletteType.PaletteOrange);
            AddDefinition("Purple", ImagePaletteType.PalettePurple);
            AddDefinition("Red", ImagePaletteType.PaletteRed);
            AddDefinition("Royal", ImagePaletteType.PaletteRoyal);
            AddDefinition("Yellow", ImagePaletteType.PaletteYellow);
            BlackCustomImageSet = AddDefinition("Black", ImagePaletteType.PaletteBlack);

            // Data entry descriptors are registered first, and AddDescriptor skips keys that
            // already exist, so on a shared TypeID the data entry descriptor is the one kept.
            foreach (var entry in DataEntryConnectionTypeManager.Descriptors)
            {
                AddDescriptor(SystemPrefix + entry.TypeID, entry);
            }

            foreach (var entry in ConnectionTypeManager.Descriptors)
            {
                AddDescriptor(SystemPrefix + entry.TypeID, entry);
            }
        }
        
        public static CustomImageColorDefinition BlackCustomImageSet { get; }

        public static string DefaultColorName => "Blue";

        public static string DefaultSamplePrefix => "Sample";

        /// <summary>
        /// Maps "SYS_" + TypeID to an IConnectionTypeDescriptor; lookups use "is" patterns, so a
        /// missing key simply falls through.
        /// </summary>
        private static readonly System.Collections.Hashtable descriptors = new System.Collections.Hashtable();

        /// <summary>
        /// Same colour names as the definitions, used to strip colours from names and to build one
        /// image set per colour.
        /// </summary>
        private static readonly string[] ImageColors = new string[]
        {
            "Blue", "Forest", "Green", "Grey", "Orange", "Purple", "Red", "Royal", "Yellow", "Black"
        };

        /// <summary>
        /// Filled by the first call to GetCustomLargesImages and reused afterwards.
        /// </summary>
        private static List<CustomImageSet> customImageSets;

        /// <summary>
        /// Registers the embedded SVG text for a base name; a missing resource returns without
        /// registering anything.
        /// </summary>
        private static void AddCustomSVG(string svgName)
        {
            var resourceName = ResourceAssemblyPath + svgName + DotSvg;
            var stream = GetManifestResource(resourceName);
            if (stream == null)
            {
                return;
            }

            string svgContent;
            // The reader detects the encoding from a byte order mark, and disposing it also closes
            // the resource stream.
            using (var reader = new StreamReader(stream, true))
            {
                svgContent = reader.ReadToEnd();
            }

            ImageResources.AddCustomSvg(svgName, svgContent);
        }

        public static void DeleteImage(Connection connection)
        {
            if (connection == null)
            {
                return;
            }

            EngineCurrencyManager.GlobalEngine.DeleteImage(connection);
        }

        /// <summary>
        /// Prefix match, unlike the Contains match used elsewhere: "RedServer" yields Red's colour,
        /// while "ServerRed" yields null.
        /// </summary>
        public static Color? ExtractColor(string imageName)
        {
            if (string.IsNullOrEmpty(imageName))
            {
                return null;
            }

            foreach (var entry in definitions)
            {
                if (imageName.StartsWith(entry.Name, StringComparison.Ordinal))
                {
                    return (Color)entry.Color;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null for null or empty input but an empty string when no colour prefix matches,
        /// so callers can tell the two cases apart.
        /// </summary>
        public static string ExtractColorName(string imageName)
        {
            if (string.IsNullOrEmpty(imageName))
            {
                return null;
            }

            foreach (var entry in definitions)
            {
                if (imageName.StartsWith(entry.Name, StringComparison.Ordinal))
                {
                    return entry.Name;
                }
            }

            return string.Empty;
        }

        public static string ExtractName(string imageName)
        {
            return GetCustomSvgName(imageName);
        }

        private static CustomImageColorDefinition AddDefinition(string name, ImagePaletteType imagePaletteType)
        {
            var value = new CustomImageColorDefinition(name, imagePaletteType);
            definitions.Add(value);
            return value;
        }

        private static void AddDescriptor(string key, IConnectionTypeDescriptor connectionTypeDescriptor)
        {
            if (descriptors.ContainsKey(key))
            {
                return;
            }

            descriptors.Add(key, connectionTypeDescriptor);
        }

        /// <summary>
        /// Substring match, so "ServerGreen" returns Green's hex; names with no colour name fall
        /// back to "000000".
        /// </summary>
        public static string GetCustomImageColorHex(string imageName)
        {
            var value = imageName;
            foreach (var definition in definitions)
            {
                if (value.Contains(definition.Name))
                {
                    return definition.ColorHex;
                }
            }

            return "000000";
        }

        /// <summary>
        /// A "SYS_" name uses its descriptor's palette; if no descriptor is found, it falls through
        /// to the colour name search.
        /// </summary>
        public static ImagePaletteType? GetCustomImagePaletteType(string imageName)
        {
            var value = imageName;
            if (imageName.StartsWith(SystemPrefix, StringComparison.Ordinal))
            {
                if (descriptors[imageName] is IConnectionTypeDescriptor connectionTypeDescriptor)
                {
                    return connectionTypeDescriptor.ImagePaletteType;
                }
            }

            foreach (var definition in definitions)
            {
                if (value.Contains(definition.Name))
                {
                    return definition.ImagePaletteType;
                }
            }

            return null;
        }

        public static CustomImageSet[] GetCustomLargesImages()
        {
            if (customImageSets == null)
            {
                customImageSets = LoadCustomImageSets();
            }

            return customImageSets.ToArray();
        }

        /// <summary>
        /// Strips the first matching colour name, for example "ServerBlue" → "Server". A "SYS_"
        /// name with a descriptor returns that descriptor's SvgName instead.
        /// </summary>
        public static string GetCustomSvgName(string connectionImageName)
        {
            if (string.IsNullOrEmpty(connectionImageName))
            {
                return null;
            }

            if (connectionImageName.StartsWith(SystemPrefix, StringComparison.Ordinal))
            {
                if (descriptors[connectionImageName] is IConnectionTypeDescriptor connectionTypeDescriptor)
                {
                    return connectionTypeDescriptor.SvgName;
                }
            }

            foreach (var entry in definitions)
            {
                if (connectionImageName.Contains(entry.Name))
                {
                    // Replace removes every occurrence of that colour name, not just the one at
                    // the end.
                    connectionImageName = connectionImageName.Replace(entry.Name, string.Empty);
                    break;
                }
            }

            return connectionImageName;
        }

        /// <summary>
        /// Searches the assembly holding global::Resources.Resource first, then the entry assembly;
        /// returns null if neither has the resource or there is no entry assembly.
        /// </summary>
        private static Stream GetManifestResource(string manifestName)
        {
            if (string.IsNullOrEmpty(manifestName))
            {
                return null;
            }

            var assembly = Assembly.GetAssembly(typeof(global::Resources.Resource));
            var stream = assembly.GetManifestResourceStream(manifestName);
            if (stream == null)
            {
                assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                {
                    return null;
                }

                stream = assembly.GetManifestResourceStream(manifestName);
            }

            return stream;
        }

        /// <summary>
        /// Fallback loader: strips every colour name (for example "ServerRed" → "Server"),
        /// registers that base SVG if ImageResources lacks it, then retries LoadSvgImage with the
        /// full coloured name.
        /// </summary>
        private static Daldevel.Drawing.Image GetSpecificCustomImage(string imageName, int size)
        {
            var name = imageName;
            foreach (var imageColor in ImageColors)
            {
                name = name.Replace(imageColor, string.Empty);
            }

            if (!ImageResources.CustomImageContains(name))
            {
                AddCustomSVG(name);
            }

            return LoadSvgImage(imageName, size);
        }

        /// <summary>
        /// Builds the full catalogue: each embedded resource under ResourceAssemblyPath, for
        /// example "Resources.Images.Svg.Server.svg" → "Server", yields ten sets, one for each
        /// entry in ImageColors ("ServerBlue" … "ServerBlack").
        /// </summary>
        private static List<CustomImageSet> LoadCustomImageSets()
        {
            var value = new List<CustomImageSet>();
            var imageNames = new List<string>();
            var assembly = Assembly.GetAssembly(typeof(Daldevel.Resources.Resource));
            imageNames.AddRange(assembly.GetManifestResourceNames()
                .Where((x) => x.Contains(ResourceAssemblyPath))
                .Select((x) => x.Replace(ResourceAssemblyPath, string.Empty).Replace(DotSvg, string.Empty)));

            foreach (var imageName in imageNames)
            {
                foreach (var imageColor in ImageColors)
                {
                    var newImageName = imageName + imageColor;
                    // Each set holds an MD5 of the coloured name and the resource path of the
                    // shared, uncoloured SVG.
                    var customImageSet = new CustomImageSet()
                    {
                        ImageName = newImageName,
                        ImageMD5 = UnsafeEncryptionManager.CalculateMD5(newImageName),
                        SvgImagePath = ResourceAssemblyPath + imageName + DotSvg
                    };

                    // If the base SVG is not registered yet, these calls reach
                    // GetSpecificCustomImage, which registers it, so later colours find it already
                    // loaded.
                    customImageSet.LargeImage = LoadCustomLargeImage(newImageName);
                    customImageSet.SmallImage = LoadCustomSmallImage(newImageName);
                    value.Add(customImageSet);
                }

                // Makes sure the base SVG is registered even if no image load above added it.
                if (!ImageResources.CustomImageContains(imageName))
                {
                    AddCustomSVG(imageName);
                }
            }

            return value;
        }

        /// <summary>
        /// Takes the colour from the first definition found in the name and uses the name without
        /// that colour to fetch the raw SVG; returns null when ImageResources has no SVG text for
        /// it.
        /// </summary>
        private static Daldevel.Drawing.Image LoadSvgImage(string imageName, int size)
        {
            var convertImageName = imageName;
            var color = "#000000";
            foreach (var entry in definitions)
            {
                if (convertImageName.Contains(entry.Name))
                {
                    convertImageName = convertImageName.Replace(entry.Name, string.Empty);
                    color = entry.ColorHex;
                    break;
                }
            }

            var rawLargeImage = ImageResources.GetCustomSvgRaw(convertImageName, color);
            if (string.IsNullOrEmpty(rawLargeImage))
            {
                return null;
            }

            // Both #000000 and #010101 in the SVG text become the chosen colour; for "ServerRed"
            // every such fill takes Red's ColorHex.
            rawLargeImage = rawLargeImage.Replace("#000000", "#" + color).Replace("#010101", "#" + color);

            // The size in pixels is passed through DpiManager.ScaleSize, so 32 and 16 are logical
            // sizes rather than device pixels.
            return ImageResources.SvgConverterService.Convert(rawLargeImage, imageName, DpiManager.ScaleSize(size));
        }

        /// <summary>
        /// Returns the descriptor's stock large image for a known "SYS_" name; otherwise renders
        /// the coloured SVG at 32 and, if that yields null, falls back to GetSpecificCustomImage.
        /// </summary>
        public static Daldevel.Drawing.Image LoadCustomLargeImage(string imageName)
        {
            if (imageName.StartsWith(SystemPrefix, StringComparison.Ordinal))
            {
                if (descriptors[imageName] is IConnectionTypeDescriptor connectionTypeDescriptor)
                {
                    return connectionTypeDescriptor.DefaultLargeImage;
                }
            }

            var result = LoadSvgImage(imageName, 32);
            if (result == null)
            {
                result = GetSpecificCustomImage(imageName, 32);
            }

            return result;
        }

        /// <summary>
        /// Same steps as LoadCustomLargeImage, but uses the descriptor's small image and a size of
        /// 16.
        /// </summary>
        public static Daldevel.Drawing.Image LoadCustomSmallImage(string imageName)
        {
            if (imageName.StartsWith(SystemPrefix, StringComparison.Ordinal))
            {
                if (descriptors[imageName] is IConnectionTypeDescriptor connectionTypeDescriptor)
                {
                    return connectionTypeDescriptor.DefaultSmallImage;
                }
            }

            var result = LoadSvgImage(imageName, 16);
            if (result == null)
            {
                result = GetSpecificCustomImage(imageName, 16);
            }

            return result;
        }

        /// <summary>
        /// The cacheOnly flag is passed on unchanged to the engine; a null connection is ignored.
        /// </summary>
        public static void SaveImage(Connection connection, bool cacheOnly = false)
        {
            if (connection == null)
            {
                return;
            }

            EngineCurrencyManager.GlobalEngine.SaveImage(connection, cacheOnly);
        }
    }
}
