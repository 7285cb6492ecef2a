using HandlebarsDotNet;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The style sheets, fonts and images of HTML exports. An asset is either embedded in the page
    /// (a &lt;style&gt; element or a data URI) or written to the asset folder beside the page and
    /// referenced by its relative path.
    /// </summary>
    public static class HtmlAssetManager
    {
        public const string OpenSansFontResourceName = "Daldevel.RemoteDesktopManager.Resources.Fonts.OpenSans-Regular.ttf";

        private const string FontsFolderName = "Fonts";

        private static string assetDirectory;

        /// <summary>
        /// The folder the page and its assets are written to; by default "HtmlExport" in the
        /// application's files.
        /// </summary>
        public static string AssetDirectory
        {
            get => assetDirectory ??= Path.Combine(global::Android.App.Application.Context?.FilesDir?.AbsolutePath ?? Path.GetTempPath(), "HtmlExport");
            set => assetDirectory = value;
        }

        /// <summary>
        /// Writes an embedded resource to the asset folder (in the sub folder, if any) under its
        /// file name ("Resources.Images.SealedChest.png" gives "SealedChest.png"). Returns the
        /// written path, or null when there is no such resource.
        /// </summary>
        public static string DeployAsset(string resourceName, string subFolder)
        {
            var bytes = ReportManager.GetResourceBytes(resourceName);
            if (bytes == null)
            {
                return null;
            }

            return WriteAsset(Path.Combine(subFolder ?? string.Empty, GetResourceFileName(resourceName)), bytes);
        }

        /// <summary>
        /// A style sheet for the page. The CSS is the given text, or else the embedded resource of
        /// that name. Embedded, it is a &lt;style&gt; element; otherwise it is written to the asset
        /// folder and linked.
        /// </summary>
        public static string GetAssetHtmlCss(string cssName, bool embedAsset, string cssText)
        {
            cssText ??= ReportManager.GetResourceContent(cssName);
            if (embedAsset)
            {
                return $"<style type=\"text/css\">{cssText}</style>";
            }

            string fileName = cssName.EndsWith(".css", StringComparison.OrdinalIgnoreCase) && cssName.Count(c => c == '.') > 1
                ? GetResourceFileName(cssName)
                : cssName;
            WriteAsset(fileName, System.Text.Encoding.UTF8.GetBytes(cssText));
            return $"<link rel=\"stylesheet\" type=\"text/css\" href=\"{ToHref(fileName)}\" />";
        }

        /// <summary>
        /// An &lt;img&gt; element for an image of the asset folder (a path relative to it). Embedded,
        /// the image is a data URI. The CSS class and the width are optional.
        /// </summary>
        public static string GetAssetHtmlImage(string assetPath, bool embedAsset, string cssClass, string width)
        {
            string source = ToHref(assetPath);
            if (embedAsset)
            {
                string path = Path.Combine(AssetDirectory, assetPath);
                if (File.Exists(path))
                {
                    source = $"data:{GetMimeType(path)};base64,{Convert.ToBase64String(File.ReadAllBytes(path))}";
                }
            }

            string classAttribute = string.IsNullOrEmpty(cssClass) ? string.Empty : $" class=\"{cssClass}\"";
            string widthAttribute = string.IsNullOrEmpty(width) ? string.Empty : $" style=\"width:{width}\"";
            return $"<img src=\"{source}\"{classAttribute}{widthAttribute} />";
        }

        /// <summary>
        /// The @font-face rule of the Open Sans font the reports use, in a &lt;style&gt; element.
        /// The font shipped with the application is embedded as a data URI or written to the asset
        /// folder; without it, the font installed on the device is used.
        /// </summary>
        public static string GetOpenSansCssFont(bool embedAsset)
        {
            string source = "local('Open Sans'), local('OpenSans-Regular')";
            var font = ReportManager.GetResourceBytes(OpenSansFontResourceName);
            if (font != null)
            {
                string url;
                if (embedAsset)
                {
                    url = "data:font/ttf;base64," + Convert.ToBase64String(font);
                }
                else
                {
                    string relativePath = Path.Combine(FontsFolderName, GetResourceFileName(OpenSansFontResourceName));
                    WriteAsset(relativePath, font);
                    url = ToHref(relativePath);
                }

                source += $", url('{url}') format('truetype')";
            }

            return $"<style type=\"text/css\">@font-face {{ font-family: 'Open Sans'; font-style: normal; font-weight: 400; src: {source}; }}</style>";
        }

        /// <summary>
        /// Registers the style sheet HTML as a partial ("{{> cssText}}").
        /// </summary>
        public static void RegisterExternalCss(IHandlebars handlebars, string partialName, string cssHtml)
        {
            handlebars.RegisterTemplate(partialName, cssHtml ?? string.Empty);
        }

        /// <summary>
        /// Registers the font HTML as a partial ("{{> fontText}}").
        /// </summary>
        public static void RegisterExternalFont(IHandlebars handlebars, string partialName, string fontHtml)
        {
            handlebars.RegisterTemplate(partialName, fontHtml ?? string.Empty);
        }

        private static string GetMimeType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png":
                    return "image/png";
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".gif":
                    return "image/gif";
                case ".svg":
                    return "image/svg+xml";
                default:
                    return "application/octet-stream";
            }
        }

        /// <summary>
        /// The file name of a resource: its last two dot-separated parts.
        /// </summary>
        private static string GetResourceFileName(string resourceName)
        {
            var parts = resourceName.Split('.');
            return parts.Length < 2 ? resourceName : parts[^2] + "." + parts[^1];
        }

        private static string ToHref(string relativePath)
        {
            return relativePath.Replace('\\', '/');
        }

        private static string WriteAsset(string relativePath, byte[] bytes)
        {
            string path = Path.Combine(AssetDirectory, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
            return path;
        }
    }
}
