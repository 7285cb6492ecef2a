/*
 * Builds a self-contained HTML inventory report from an InventorySystemInformation object.
 * GetSystemInformationHtml is the entry point. It first builds one CSS icon rule per section by
 * shrinking an SVG image to 24 pixels and embedding it as a base64 PNG. It then writes the body
 * section by section and finally wraps it in a head that holds an embedded stylesheet resource and
 * those rules. Most sections are produced by reflection: each public property of an item becomes a
 * label/value row, with the label looked up in UIResources and the value shaped by any
 * InventoryAttribute through ManageAttribute. Hotfixes and products are written as fixed columns
 * with tooltips instead.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using Daldevel.Drawing;
using Daldevel.Resources;
using Daldevel.Utils;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The section writers share no state apart from the StringBuilder passed to them, so the order
    /// in which GetSystemInformationHtml calls them is the order of the sections in the page.
    /// </summary>
    public static class InventoryManager
    {
        /// <summary>
        /// Returns one CSS rule for a section icon, or an empty string when the image cannot be
        /// resized. The class name is the given name followed by "Icon".
        /// </summary>
        public static string GetDefaultHtmlStyle(Image largeImage, string htmlStyleName)
        {
            // Doubled braces are literal CSS braces in string.Format. {0} takes the style name, so
            // "Computer" yields ".ComputerIcon", the class that the section markup gives its icon
            // div. {1} takes the base64 PNG that fills the data URL.
            var defaultStyle = @".{0}Icon{{
                                display: block;
                            	height: 36px;
                            	width: 36px;
                            	left: -2px;
                                position: absolute;
                            	border-radius: 3px 0 0 3px;
                                -moz-border-radius: 3px 0 0 3px;
                                -webkit-border-radius: 3px 0 0 3px;
                            	top: 8px;
                            	border: 1px solid silver;
                            	border-right: none;
                            	background-color: #F5F5F5;

                            	background-position: 6px 5px;
                                background-repeat: no-repeat;
                                background-size: 24px auto;
                                background-image:url(data:image/png;base64,{1});}}";

            var smallImage = ImageUtilsService.ResizeImage(largeImage, 24, 24);
            // When ResizeImage yields null, no rule is produced, so that section's icon div keeps
            // only the styling from the embedded stylesheet.
            if (smallImage != null)
            {
                return string.Format(defaultStyle, htmlStyleName, ImageUtilsService.ImageToBase64(smallImage, ImageFormat.Png));
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns a complete XHTML document as a string, or an empty string for a null inventory.
        /// The body is built first and the head afterwards, but the head builder receives the body
        /// at the end, so the head still comes first in the output.
        /// </summary>
        public static string GetSystemInformationHtml(InventorySystemInformation remoteSystemInformation, string title)
        {
            if (remoteSystemInformation == null)
                return string.Empty;

            StringBuilder head = new StringBuilder();
            StringBuilder body = new StringBuilder();
            StringBuilder defaultStyle = new StringBuilder();
            defaultStyle.AppendLine(string.Empty);

            // Load stylesheet
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.Hardware, ImagePaletteType.Material2Category, ImageEffect.None, null), "Computer"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.Network, ImagePaletteType.Material2Category, ImageEffect.None, null), "NetworkAdapter"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.Drive, ImagePaletteType.Material2Category, ImageEffect.None, null), "Drive"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.User, ImagePaletteType.Material2Category, ImageEffect.None, null), "LocalAccount"));
            // Product, QuickFixEngineering and CDRom all reuse the SerialPort image. Each name
            // here must match the icon class written by a section method, e.g. "Printer" for the
            // "PrinterIcon" div in LoadPrinterInformation.
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.SerialPort, ImagePaletteType.Material2Category, ImageEffect.None, null), "Product"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.SerialPort, ImagePaletteType.Material2Category, ImageEffect.None, null), "QuickFixEngineering"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.Printer, ImagePaletteType.Material2Gray, ImageEffect.None, null), "Printer"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.Processor, ImagePaletteType.Material2Category, ImageEffect.None, null), "Processor"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.Keyboard, ImagePaletteType.Material2Gray, ImageEffect.None, null), "Device"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.Video, ImagePaletteType.Material2Category, ImageEffect.None, null), "Video"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.Sound, ImagePaletteType.Material2Category, ImageEffect.None, null), "Sound"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.Memory, ImagePaletteType.Material2Category, ImageEffect.None, null), "Memory"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.SerialPort, ImagePaletteType.Material2Category, ImageEffect.None, null), "CDRom"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.Session, ImagePaletteType.Material2Category, ImageEffect.None, null), "Monitor"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.Share, ImagePaletteType.Material2Gray, ImageEffect.None, null), "Shares"));
            defaultStyle.AppendLine(GetDefaultHtmlStyle(ImageResources.GetSvgLargeImage(SvgNames.StartUp, ImagePaletteType.Material2Category, ImageEffect.None, null), "StartUp"));

            body.AppendLine("<body>");
            body.AppendLine("<div class=\"HeaderHolder\"><div class=\"HeaderTitle\">");
            body.AppendLine("<table>");

            // The title and the current local time are HTML-encoded. The "f" format gives the long
            // date with a short time in the current culture. The second row is an empty Group
            // cell.
            body.AppendLine(string.Format("<tr><td colspan=\"2\" class=\"value header Name\">{0} - {1}</td></tr><tr><td colspan=\"2\" class=\"value header Group\"></td></tr></table>", WebUtility.HtmlEncode(title), WebUtility.HtmlEncode(DateTime.Now.ToString("f"))));
            // This closes only the inner HeaderTitle div. HeaderHolder stays open until after the
            // last section, so every section is nested inside it.
            body.AppendLine("</div>");

            // The hardware block is written when any one of these seven fields is non-null. Inside
            // it, each GenerateTreeAndHtml call still returns early for its own null or empty
            // array. LoadSystemInformation writes its container regardless, even when System,
            // Bios, OperatingSystem and Motherboards give no rows.
            if (remoteSystemInformation.OperatingSystem != null || remoteSystemInformation.Processors != null || remoteSystemInformation.Memory != null || remoteSystemInformation.CDRoms != null ||
                remoteSystemInformation.SoundDevice != null || remoteSystemInformation.Videos != null || remoteSystemInformation.Monitors != null)
            {
                LoadSystemInformation(remoteSystemInformation, body);
                GenerateTreeAndHtml(remoteSystemInformation.Processors, body, Daldevel.RemoteDesktopManager.Properties.UIResources.lblProcessor, "Name", "InformationType Processor", "ProcessorIcon");
                GenerateTreeAndHtml(remoteSystemInformation.Memory, body, Daldevel.RemoteDesktopManager.Properties.UIResources.lblMemory, "Name", "InformationType Memory", "MemoryIcon");
                // CD-ROMs use the Table style, so each drive gets its own boxed table. Processors,
                // memory, sound, video and monitors share one table per section.
                GenerateTreeAndHtml(remoteSystemInformation.CDRoms, body, Daldevel.RemoteDesktopManager.Properties.StaticResources.CDRom, "Name", "InformationType Drive", "CDRomIcon", HtmlStyle.Table);
                GenerateTreeAndHtml(remoteSystemInformation.SoundDevice, body, Daldevel.RemoteDesktopManager.Properties.UIResources.gbSound, "Name", "InformationType Sound", "SoundIcon");
                GenerateTreeAndHtml(remoteSystemInformation.Videos, body, Daldevel.RemoteDesktopManager.Properties.UIResources.lblVideo, "Name", "InformationType Video", "VideoIcon");
                GenerateTreeAndHtml(remoteSystemInformation.Monitors, body, Daldevel.RemoteDesktopManager.Properties.UIResources.lblMonitors, "Name", "InformationType Monitor", "MonitorIcon");
                LoadDeviceInformation(remoteSystemInformation, body);
            }

            if (remoteSystemInformation.LogicalDrives != null)
            {
                GenerateTreeAndHtml(remoteSystemInformation.LogicalDrives, body, Daldevel.RemoteDesktopManager.Properties.UIResources.gbLogicalDrives, "Name", "InformationType Drive", "DriveIcon", HtmlStyle.Table);
            }

            if (remoteSystemInformation.NetworkAdapters != null)
            {
                // Network adapters take their subtitle from Description rather than Name, so their
                // Name property is rendered as an ordinary row.
                GenerateTreeAndHtml(remoteSystemInformation.NetworkAdapters, body, Daldevel.RemoteDesktopManager.Properties.UIResources.lblNetworkAdapters, "Description", "InformationType Drive", "NetworkAdapterIcon", HtmlStyle.Table);
            }

            if (remoteSystemInformation.Shares != null)
            {
                GenerateTreeAndHtml(remoteSystemInformation.Shares, body, Daldevel.RemoteDesktopManager.Properties.UIResources.lblShares, "Name", "InformationType Drive", "SharesIcon", HtmlStyle.Table);
            }

            if (remoteSystemInformation.Printers != null)
            {
                LoadPrinterInformation(remoteSystemInformation, body);
            }

            if (remoteSystemInformation.LocalAccounts != null)
            {
                GenerateTreeAndHtml(remoteSystemInformation.LocalAccounts, body, Daldevel.RemoteDesktopManager.Properties.UIResources.lblLocalAccounts, "Name", "InformationType LocalAccount", "LocalAccountIcon", HtmlStyle.Table);
            }

            if (remoteSystemInformation.Products != null)
            {
                LoadProductInformation(remoteSystemInformation, body);
            }

            if (remoteSystemInformation.QuickFixEngineerings != null)
            {
                LoadHotfixInformation(remoteSystemInformation, body);
            }

            body.AppendLine("</div>");

            // The document prologue is written here, after the body content already exists, and
            // the finished body is appended to this same builder below.
            head.AppendLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-strict.dtd\">");
            head.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            head.AppendLine("<meta http-equiv=Content-Type content=\"text/html; charset=utf-8\">");
            head.AppendLine("<head>");
            head.AppendFormat("    <title>{0}</title>", WebUtility.HtmlEncode(title));
            head.AppendLine();
            head.AppendLine("<style type=\"text/css\">");

            // The embedded stylesheet comes first and the generated icon rules follow it in the
            // same style element. Under equal specificity, the later icon rules take precedence.
            head.Append(ManifestManager.GetText("Daldevel.RemoteDesktopManager.Resources.ExportInventoryReportHtmlStyle_Mobile.css"));
            head.Append(defaultStyle);
            head.AppendLine("</style>");
            head.AppendLine();
            head.AppendLine("</head>");
            head.Append(body);
            head.AppendLine("</html>");

            return head.ToString();
        }

        /// <summary>
        /// Appends "label: value" plus a carriage return to the hint, or returns the hint unchanged
        /// when the value is null or empty. Example: hint "" with label "Fix status" and value "OK"
        /// gives "Fix status: OK\r". A second call then adds its own line after it.
        /// </summary>
        private static string AddDetailIfNotNullOrEmpty(string hint, string label, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return hint;
            }
            if (string.IsNullOrEmpty(hint))
            {
                hint = string.Empty;
            }
            hint += string.Format("{0}: {1}\r", label, value);
            return hint;
        }

        /// <summary>
        /// Writes a BIOS heading row and then one row per BIOS property whose shaped value is not
        /// blank. These rows go into the table opened by LoadSystemInformation.
        /// </summary>
        private static void AppendBios(InventorySystemInformation info, StringBuilder body)
        {
            if (info.Bios == null)
            {
                return;
            }

            body.AppendLine(string.Format("<tr><td colspan=\"2\" class=\"title2\">{0}</td></tr>", UIResources.lblBios));

            foreach (PropertyInfo property in info.Bios.GetType().GetProperties())
            {
                string labelValue = GetPropertyNameTranslation(property);
                string value = ManageAttribute(property, info.Bios);
                if (!string.IsNullOrWhiteSpace(labelValue) && !string.IsNullOrWhiteSpace(value))
                {
                    body.Append(GetHtmlExportFragment(property.Name, labelValue, value));
                }
            }
        }

        /// <summary>
        /// Writes one heading for all motherboards, followed by the rows of every board one after
        /// another with no per-board subtitle. Name properties are left out, and so are blank or
        /// hidden values.
        /// </summary>
        private static void AppendMotherboard(InventorySystemInformation info, StringBuilder body)
        {
            if (info.Motherboards == null || !info.Motherboards.Any())
            {
                return;
            }

            body.AppendLine(string.Format("<tr><td colspan=\"2\" class=\"title2\">{0}</td></tr>", UIResources.lblMotherboard));
            foreach (RemoteMotherboard motherboard in info.Motherboards)
            {
                foreach (PropertyInfo property in motherboard.GetType().GetProperties())
                {
                    string labelValue = GetPropertyNameTranslation(property);
                    string value = ManageAttribute(property, motherboard);
                    if (property.Name != "Name" && !string.IsNullOrWhiteSpace(value))
                    {
                        body.Append(GetHtmlExportFragment(property.Name, labelValue, value));
                    }
                }
            }
        }

        /// <summary>
        /// Writes the operating-system heading and rows into the system table, leaving out the Name
        /// property and blank or hidden values.
        /// </summary>
        private static void AppendOperatingSystem(InventorySystemInformation info, StringBuilder body)
        {
            if (info.OperatingSystem == null)
            {
                return;
            }

            // The memory fields are read in kilobytes and shown as bytes, so they are multiplied
            // by 1000 for the rows below and divided back after, leaving the caller's object as
            // it was.
            info.OperatingSystem.FreePhysicalMemory *= 1000;
            info.OperatingSystem.FreeVirtualMemory *= 1000;
            info.OperatingSystem.SizeStoredInPagingFiles *= 1000;
            info.OperatingSystem.TotalVirtualMemorySize *= 1000;
            info.OperatingSystem.TotalVisibleMemorySize *= 1000;
            body.AppendLine(string.Format("<tr><td colspan=\"2\" class=\"title2\">{0}</td></tr>", UIResources.lblOS));

            foreach (PropertyInfo property in info.OperatingSystem.GetType().GetProperties())
            {
                string labelValue = GetPropertyNameTranslation(property);
                string value = ManageAttribute(property, info.OperatingSystem);
                if (property.Name != "Name" && !string.IsNullOrWhiteSpace(value))
                {
                    body.Append(GetHtmlExportFragment(property.Name, labelValue, value));
                }
            }
            info.OperatingSystem.FreePhysicalMemory /= 1000;
            info.OperatingSystem.FreeVirtualMemory /= 1000;
            info.OperatingSystem.SizeStoredInPagingFiles /= 1000;
            info.OperatingSystem.TotalVirtualMemorySize /= 1000;
            info.OperatingSystem.TotalVisibleMemorySize /= 1000;
        }

        /// <summary>
        /// Writes the computer-level rows first in the system table, with no heading row of its
        /// own. The time zone description is added as a final row when present.
        /// </summary>
        private static void AppendSystem(InventorySystemInformation info, StringBuilder body)
        {
            if (info.System == null)
            {
                return;
            }

            foreach (PropertyInfo property in info.System.GetType().GetProperties())
            {
                string labelValue = GetPropertyNameTranslation(property);
                string value = ManageAttribute(property, info.System);
                if (!string.IsNullOrWhiteSpace(labelValue) && !string.IsNullOrWhiteSpace(value))
                {
                    body.Append(GetHtmlExportFragment(property.Name, labelValue, value));
                }
            }

            if (info.TimeZone != null && !string.IsNullOrWhiteSpace(info.TimeZone.Description))
            {
                string labelValue = UIResources.lblTimeZone;
                string value = info.TimeZone.Description;
                if (!string.IsNullOrWhiteSpace(labelValue) && !string.IsNullOrWhiteSpace(value))
                {
                    // The localized time zone label serves as both the CSS class and the label
                    // text. GetHtmlExportFragment encodes the class name, so spaces in the label
                    // become separate class tokens.
                    body.Append(GetHtmlExportFragment(UIResources.lblTimeZone, labelValue, value));
                }
            }
        }

        /// <summary>
        /// Writes one section for an array of items: a wrapper div with the given CSS class, an
        /// icon div, a title, and for each item a subtitle row followed by its property rows.
        /// Nothing is written for a null or empty array.
        /// </summary>
        private static void GenerateTreeAndHtml(object[] info, StringBuilder body, string title, string subTitleProperty, string cssClass, string cssIcon, HtmlStyle style = HtmlStyle.Page)
        {
            if (info == null || !info.Any())
            {
                return;
            }

            // The cssIcon class links this div to a rule from GetDefaultHtmlStyle, e.g.
            // "ProcessorIcon" to the rule built for "Processor".
            body.AppendFormat(string.Format("<div class=\"{0}\"><div class=\"{1}\"></div><div class=\"Container\">", cssClass, cssIcon));

            body.AppendLine(string.Format("<div class=\"title\">{0}</div>", title));
            // In Page style all items share one table opened here. In Table style each item gets
            // its own "box" table opened inside the loop.
            if (style != HtmlStyle.Table)
            {
                body.AppendLine("<table>");
            }
            foreach (object item in info)
            {
                // The subtitle property is read by name through reflection, so every item must
                // expose a public property called subTitleProperty; a null value gives an empty
                // subtitle.
                string subTitle = item.GetType().GetProperty(subTitleProperty).GetValue(item)?.ToString();
                if (style  == HtmlStyle.Table)
                {
                    body.AppendLine("<table class=\"box\">");
                }
                body.AppendLine(string.Format("<tr><td colspan=\"2\" class=\"title2\">{0}</td></tr>", WebUtility.HtmlEncode(subTitle)));
                foreach (PropertyInfo property in item.GetType().GetProperties())
                {
                    // The subtitle property is skipped because it is already shown as the heading.
                    // Properties whose raw text is blank are dropped here, before ManageAttribute
                    // runs, so a null property value never reaches ManageAttribute from this
                    // method.
                    if (property.Name == subTitleProperty || string.IsNullOrWhiteSpace(ReadString(property, item)))
                    {
                        continue;
                    }
                    string labelValue = GetPropertyNameTranslation(property);
                    string value = ManageAttribute(property, item);
                    // ManageAttribute returns null for a property marked Hide, and that null is
                    // caught here, so hidden properties produce no row.
                    if (string.IsNullOrWhiteSpace(labelValue) || string.IsNullOrWhiteSpace(value))
                    {
                        continue;
                    }

                    body.Append(GetHtmlExportFragment(property.Name, labelValue, value));
                }
                if (style == HtmlStyle.Table)
                {
                    body.AppendLine("</table>");
                }
            }
            // This closes the shared Page-style table. The two divs that follow close the
            // Container and the outer section div opened above.
            if (style != HtmlStyle.Table)
            {
                body.AppendLine("</table>");
            }
            body.AppendLine("</div>");
            body.AppendLine("</div>");
        }

        /// <summary>
        /// Builds one table cell for the fixed-column layouts. The cell has an optional tooltip
        /// from hint, an optional link around the value, and an optional pre block.
        /// </summary>
        private static string GetHtmlAddTableCell(string className, string value, string hint = null,
            bool href = false, bool pre = false)
        {
            // Placeholders are nested in the order pre, anchor, value, closing anchor, closing
            // pre. {6} adds a title attribute only when a hint is given. The class, value, hint
            // and link target are all HTML-encoded.
            return string.Format("<td {6} class=\" {0}\">{4}{2}{1}{3}{5}</td>", WebUtility.HtmlEncode(className), WebUtility.HtmlEncode(value), href ? string.Format("<a target=\"_blank\" href = \"{0}\">", WebUtility.HtmlEncode(GetLinkTarget(value))) : string.Empty, href ? "</a>" : string.Empty, pre ? "<pre>" : string.Empty, pre ? "</pre>" : string.Empty, !string.IsNullOrEmpty(hint) ? string.Format("title=\"{0}\"", WebUtility.HtmlEncode(hint)) : string.Empty);
        }

        private static string GetLinkTarget(string value)
        {
            if (Uri.TryCreate(value, UriKind.Absolute, out Uri uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            {
                return value;
            }

            return string.Empty;
        }

        /// <summary>
        /// Builds one two-cell row: a label cell and a value cell. Both cells carry the class name,
        /// so property "Version" gives classes "label Version" and "value Version" that the
        /// stylesheet can target per property.
        /// </summary>
        private static string GetHtmlExportFragment(string className, string labelValue, string value, bool href = false, bool pre = false)
        {
            return string.Format("<tr><td class=\"label {0}\">{1}</td><td class=\"value {0}\">{5}{3}{2}{4}{6}</td></tr>", WebUtility.HtmlEncode(className), WebUtility.HtmlEncode(labelValue), WebUtility.HtmlEncode(value), href ? string.Format("<a target=\"_blank\" href = \"{0}\">", WebUtility.HtmlEncode(GetLinkTarget(value))) : string.Empty, href ? "</a>" : string.Empty, pre ? "<pre>" : string.Empty, pre ? "</pre>" : string.Empty);
        }

        /// <summary>
        /// Builds a cell whose visible text is labelValue and whose href comes from
        /// GetLinkTarget(value). A value that is not an http or https URI therefore produces a link
        /// with an empty href.
        /// </summary>
        private static string GetHtmlUrlWithName(string className, string labelValue, string value)
        {
            return string.Format("<td class=\"value {0}\"><a target=\"_blank\" href = \"{2}\">{1}</a></td>", WebUtility.HtmlEncode(className), WebUtility.HtmlEncode(labelValue), WebUtility.HtmlEncode(GetLinkTarget(value)));
        }

        /// <summary>
        /// Looks up a resource named "lbl" plus the property name, or "gb" plus it when camelCase
        /// is set, and falls back to the raw property name. Example: property Manufacturer looks up
        /// "lblManufacturer". The result is therefore never blank for a real property.
        /// </summary>
        private static string GetPropertyNameTranslation(PropertyInfo property, bool camelCase = false)
        {
            string resource = UIResources.ResourceManager.GetString(camelCase ? "gb" + property.Name : "lbl" + property.Name);
            if (!string.IsNullOrWhiteSpace(resource))
            {
                return resource;
            }

            return property.Name;
        }

        private static object GetValueFromKey(string key, Dictionary<string, object> dictionary)
        {
            object result = string.Empty;
            if (dictionary.ContainsKey(key))
            {
                dictionary.TryGetValue(key, out result);
            }

            return result;
        }

        /// <summary>
        /// Writes one Device section with a single table that holds a heading row and rows for each
        /// present group: keyboards, pointing devices and other simple devices. The container and
        /// table are written even when every group is null.
        /// </summary>
        private static void LoadDeviceInformation(InventorySystemInformation info, StringBuilder body)
        {
            if (info.Devices == null)
            {
                return;
            }

            body.AppendFormat(string.Format("<div class=\"InformationType Computer\"><div class=\"DeviceIcon\"></div><div class=\"Container\">"));
            body.AppendLine(string.Format("<div class=\"title\">{0}</div>", UIResources.lblDevice));
            body.AppendLine("<table>");
            if (info.Devices.Keyboards != null)
            {
                body.AppendLine(string.Format("<tr><td colspan=\"2\" class=\"title2\">{0}</td></tr>", UIResources.lblKeyboard));
                foreach (RemoteDevice.RemoteKeyboard keyboard in info.Devices.Keyboards)
                {
                    foreach (PropertyInfo property in keyboard.GetType().GetProperties())
                    {
                        string labelValue = GetPropertyNameTranslation(property);
                        string value = ManageAttribute(property, keyboard);
                        if (property.Name != "Name" && !string.IsNullOrWhiteSpace(labelValue) && !string.IsNullOrWhiteSpace(value))
                        {
                            body.Append(GetHtmlExportFragment(property.Name, labelValue, value));
                        }
                    }
                }
            }

            if (info.Devices.PointingDevices != null)
            {
                body.AppendLine(string.Format("<tr><td colspan=\"2\" class=\"title2\">{0}</td></tr>", UIResources.gbPointingDevice));
                foreach (RemoteDevice.RemotePointingDevice pointingDevice in info.Devices.PointingDevices)
                {
                    foreach (PropertyInfo property in pointingDevice.GetType().GetProperties())
                    {
                        string labelValue =GetPropertyNameTranslation(property);
                        string value = ManageAttribute(property, pointingDevice);
                        if (property.Name != "Name" && !string.IsNullOrWhiteSpace(labelValue) && !string.IsNullOrWhiteSpace(value))
                        {
                            body.Append(GetHtmlExportFragment(property.Name, labelValue, value));
                        }
                    }
                }
            }

            // Unlike the keyboard and pointing-device groups, no property is filtered here. Each
            // property of each simple device yields a row even when its value is empty or hidden.
            if (info.Devices.SimpleDevice != null)
            {
                body.AppendLine(string.Format("<tr><td colspan=\"2\" class=\"title2\">{0}</td></tr>", UIResources.lblOther));
                foreach (RemoteDevice.RemoteSimpleDevice device in info.Devices.SimpleDevice)
                {
                    foreach (PropertyInfo property in device.GetType().GetProperties())
                    {
                        string labelValue = GetPropertyNameTranslation(property);
                        string value = ManageAttribute(property, device);
                        body.Append(GetHtmlExportFragment(property.Name, labelValue, value));
                    }
                }
            }

            body.AppendLine("</table>");
            body.AppendLine("</div>");
            body.AppendLine("</div>");
        }

        /// <summary>
        /// Writes the hotfix section as a table with fixed columns: ID, description, install date
        /// and a details link. The remaining hotfix fields are gathered into a tooltip on the ID
        /// cell.
        /// </summary>
        private static void LoadHotfixInformation(InventorySystemInformation info, StringBuilder body)
        {
            if (info.QuickFixEngineerings == null)
            {
                return;
            }

            body.AppendFormat(string.Format("<div class=\"InformationType QuickFixEngineering\"><div class=\"QuickFixEngineeringIcon\"></div><div class=\"Container\">"));
            // Every doubled ampersand in the resource text is replaced with a single one before it
            // is used as the section title.
            body.AppendLine(string.Format("<div class=\"title\">{0}</div>", UIResources.lblShowWindowsHotFixes.Replace("&&", "&")));
            body.AppendLine("<table>");
            body.AppendLine("<tr>");
            body.AppendLine(string.Format("<td  class=\"label HotFixID\">{0}</td><td  class=\"label Description\">{1}</td><td  class=\"label InstallDate\">{2}</td><td class=\"label Details\">{3}</td></tr>", UIResources.lblWindowsHotfixs, UIResources.lblDescription, UIResources.lblInstallDate, UIResources.lblDetails));
            body.AppendLine("<tr>");
            foreach (RemoteQuickFixEngineering remoteQfe in info.QuickFixEngineerings)
            {
                string installDate = string.Empty;
                // The install date prefers the DateTime field when it is set, i.e. not
                // DateTime.MinValue. Otherwise the raw InstalledOn text is used, and otherwise the
                // cell is empty.
                if (remoteQfe.InstallDate != DateTime.MinValue)
                {
                    installDate = FormatManager.FormatDate(remoteQfe.InstallDate);
                }
                else if (!string.IsNullOrEmpty(remoteQfe.InstalledOn))
                {
                    installDate = remoteQfe.InstalledOn;
                }

                // The tooltip collects comments, status, name and service pack, each on its own
                // line and only when non-empty. With all four empty, the hint stays "" and
                // GetHtmlAddTableCell omits the title attribute.
                string hint = string.Empty;
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblFixComments, remoteQfe.FixComments);
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblFixStatus, remoteQfe.FixStatus);
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblName, remoteQfe.Name);
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblServicePackInEffect, remoteQfe.ServicePackInEffect);
                body.AppendLine("<tr>");
                body.Append(GetHtmlAddTableCell("HotFixID", remoteQfe.HotFixID, hint));
                body.Append(GetHtmlAddTableCell("Description", remoteQfe.Description));
                body.Append(GetHtmlAddTableCell("InstallDate", installDate));
                // Caption becomes the href of the details link, while the link text is the fixed
                // details label. Only an http or https Caption gives a usable link.
                body.Append(GetHtmlUrlWithName("Caption", UIResources.lblWMIHelperGetRemoteSystemInformationHtmlDetails, remoteQfe.Caption));
                body.AppendLine("</tr>");

            }
            body.AppendLine("</table>");
            body.AppendLine("</div>");
            body.AppendLine("</div>");
        }

        /// <summary>
        /// Writes a Printers section with one boxed table per printer, headed by the encoded
        /// printer name. Name and blank or hidden properties are left out, the same way
        /// GenerateTreeAndHtml handles Table style.
        /// </summary>
        private static void LoadPrinterInformation(InventorySystemInformation info, StringBuilder body)
        {
            if (info.Printers == null || !info.Printers.Any())
            {
                return;
            }

            body.AppendFormat(string.Format("<div class=\"InformationType Drive\"><div class=\"PrinterIcon\"></div><div class=\"Container\">"));
            body.AppendLine(string.Format("<div class=\"title\">{0}</div>", UIResources.lblPrinters));
            foreach (RemotePrinter printer in info.Printers)
            {

                body.AppendLine("<table class=\"box\">");
                body.AppendLine(string.Format("<tr><td colspan=\"2\" class=\"title2\">{0}</td></tr>", WebUtility.HtmlEncode(printer.Name)));
                foreach (PropertyInfo property in printer.GetType().GetProperties())
                {
                    if (property.Name == "Name" || string.IsNullOrWhiteSpace(ReadString(property, printer)))
                    {
                        continue;
                    }

                    string labelValue = GetPropertyNameTranslation(property);
                    string value = ManageAttribute(property, printer);
                    if (!string.IsNullOrWhiteSpace(labelValue) && !string.IsNullOrWhiteSpace(value))
                    {
                        body.Append(GetHtmlExportFragment(property.Name, labelValue, value));
                    }
                }
                body.AppendLine("</table>");
            }
            body.AppendLine("</div>");
            body.AppendLine("</div>");
        }

        /// <summary>
        /// Writes installed products as rows of vendor, name, version and install date. Nothing is
        /// written for a null or empty list. Support, registration and URL details go into a
        /// tooltip shown on both the vendor and name cells.
        /// </summary>
        private static void LoadProductInformation(InventorySystemInformation info, StringBuilder body)
        {
            if (info.Products == null || !info.Products.Any())
            {
                return;
            }
            body.AppendFormat(string.Format("<div class=\"InformationType\"><div class=\"ProductIcon\"></div><div class=\"Container\">"));
            body.AppendLine("<table>");
            body.AppendLine(string.Format("<div class=\"title\">{0}</div>", UIResources.lblShowProducts.Replace("&&", "&")));
            body.AppendLine("<tr>");
            body.AppendLine(string.Format("<td  class=\"label Vendor\">{0}</td><td  class=\"label Name\">{1}</td><td  class=\"label Version\">{2}</td><td class=\"label InstallDate\">{3}</td></tr>", UIResources.lblVendor, UIResources.lblName, UIResources.lblVersion, UIResources.lblInstallDate));
            body.AppendLine("<tr>");
            foreach (RemoteProgram program in info.Products)
            {
                string hint = string.Empty;
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblHelpLink, program.HelpLink);
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblHelpTelephone, program.HelpTelephone);
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblInstallLocation, program.InstallLocation);
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblLocalPackage, program.LocalPackage);
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblRegistrationCompany, program.RegCompany);
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblRegistrationOwner, program.RegOwner);
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblSKUNumber, program.SKUNumber);
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblInformationAbout, program.URLInfoAbout);
                hint = AddDetailIfNotNullOrEmpty(hint, UIResources.lblUpdateInformation, program.URLUpdateInfo);
                body.Append(GetHtmlAddTableCell("Vendor", program.Vendor, hint));
                body.Append(GetHtmlAddTableCell("Name", program.Name, hint));
                body.Append(GetHtmlAddTableCell("Version", program.Version));
                // The date cell is added only for a set date. Products without one therefore end
                // their row after the version cell.
                if (program.InstallDate != DateTime.MinValue)
                {
                    body.Append(GetHtmlAddTableCell("InstallDate", FormatManager.FormatDate(program.InstallDate)));
                }
                body.AppendLine("</tr>");
            }
            body.AppendLine("</table>");
            body.AppendLine("</div>");
            body.AppendLine("</div>");
        }

        /// <summary>
        /// Groups system, BIOS, operating system and motherboard rows into one Computer section
        /// with a single table. The four Append methods write only rows and rely on this table
        /// being open.
        /// </summary>
        private static void LoadSystemInformation(InventorySystemInformation info, StringBuilder body)
        {
            body.AppendFormat(string.Format("<div class=\"InformationType Computer\"><div class=\"ComputerIcon\"></div><div class=\"Container\">"));
            body.AppendLine(string.Format("<div class=\"title\">{0}</div>", UIResources.lblShowSystemInformation));
            body.AppendLine("<table>");
            AppendSystem(info, body);
            AppendBios(info, body);
            AppendOperatingSystem(info, body);
            AppendMotherboard(info, body);
            body.AppendLine("</table>");
            body.AppendLine("</div>");
            body.AppendLine("</div>");
        }

        /// <summary>
        /// Turns a property value into display text using its InventoryAttribute. Only the first
        /// matching rule applies, in this order: no attribute gives the raw text, Hide gives null,
        /// a suffix gives value plus suffix, EnumType gives the member name, and FileSize gives a
        /// size string. Anything else gives plain ToString.
        /// </summary>
        private static string ManageAttribute(PropertyInfo property, object data)
        {
            if (property == null)
            {
                return string.Empty;
            }
            
            InventoryAttribute inventoryAttribute = property.GetCustomAttribute<InventoryAttribute>();
            if (inventoryAttribute == null)
            {
                return ReadString(property, data);
            }

            if (inventoryAttribute.Hide)
            {
                return null;
            }
            
            // Example: a value of 45 with suffix " %" gives "45 %". A null value with a suffix
            // gives the suffix alone.
            if (!string.IsNullOrWhiteSpace(inventoryAttribute.Sufix))
            {
                return property.GetValue(data)?.ToString() + inventoryAttribute.Sufix;
            }
            
            // A boxed int is used directly. Anything else is converted to text and parsed, e.g.
            // the string "3" becomes 3. Text that does not parse is returned as it is.
            if (inventoryAttribute.EnumType != null)
            {
                int? value = property.GetValue(data) as int?;   
                if (!value.HasValue)
                {
                    if (!int.TryParse(property.GetValue(data).ToString(), out int intVal))
                    {
                        return property.GetValue(data).ToString();    
                    }
                    value = intVal;
                }
                // Enum.GetName returns null when no member has this value, and the filtering
                // callers then drop the row.
                return Enum.GetName(inventoryAttribute.EnumType, value.Value);
            }

            if (inventoryAttribute.Format == InventoryAttributeFormat.FileSize)
            {
                // Convert.ChangeType turns any numeric type or numeric string into a long before
                // formatting. Leading spaces in the formatted size are trimmed.
                return FileUtils.GetDisplayFileSize((long)Convert.ChangeType(property.GetValue(data), typeof(long))).TrimStart(' ');
            }

            return property.GetValue(data).ToString();
        }

        /// <summary>
        /// Returns the property's value as text, with an empty string in place of null. The filters
        /// use it before ManageAttribute to decide whether a property is worth a row.
        /// </summary>
        private static string ReadString(PropertyInfo property, object obj)
        {
            object value = property.GetValue(obj);
            if (value == null)
            {
                return string.Empty;
            }

            return value.ToString();
        }

        /// <summary>
        /// Selects the table layout in GenerateTreeAndHtml: Page puts all items in one table, and
        /// Table gives each item its own boxed table.
        /// </summary>
        private enum HtmlStyle
        {
            Page,
            Table
        }
    }
}
