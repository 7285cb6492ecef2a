/*
 * Builds HTML for entry overviews, a data grid, a clipboard diagnostic report and a sealed-entry
 * notice by filling Handlebars templates with models built from connections. Export and Sealed
 * both call PrepareTemplates first. It compiles the overview templates into the shared static
 * context and dictionary when the cache is null or empty, and re-registers the themed CSS, font
 * and optional decryption script on every call. GenerateEntryModel resolves each connection's
 * variables and dispatches by connection type to the section builders. Their OverviewRow arrays
 * are rendered by the InsertRowPartial helper, which picks a row template for each row's type.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.Results;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using HandlebarsDotNet;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class HtmlExportManager
    {
        /// <summary>
        /// Shared Handlebars environment for the overview and sealed templates. PrepareTemplates
        /// creates it when the template cache is null or empty and reuses it otherwise, overwriting
        /// its cssText, fontText and script partials on each call.
        /// </summary>
        private static IHandlebars handlebarOverviewContext;
        /// <summary>
        /// Compiled templates keyed by name. "Template" and "Sealed" are whole documents, and the
        /// Row keys are per-row templates that the InsertRowPartial helper looks up at render time.
        /// PrepareTemplates rebuilds them when this is null or empty.
        /// </summary>
        private static Dictionary<string, HandlebarsTemplate<object, object>> registeredTemplates;

        /// <summary>
        /// Opens a container div whose classes are data-section-container plus the given style
        /// name. The name is inserted unencoded, and the caller must close the div, for example
        /// with WriteItemContentEnd.
        /// </summary>
        public static string GetItemContentStart(string htmlStyleName)
        {
            return @"<div class=""data-section-container " + htmlStyleName + @""">";
        }

        /// <summary>
        /// Builds one data-section block: optional icon markup, then a label holder with label
        /// followed by value, then optional action markup. All four arguments are appended as raw
        /// HTML, so plain text must already be encoded, as GetRowLabel does for its label and
        /// title. A null argument appends nothing.
        /// </summary>
        public static string GetRow(string label, string value, string icon = "", string action = "")
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"<div class=""data-section"">")
                .Append(icon)
                .AppendLine(@"   <div class=""data-section--label-holder"">")
                .Append(label)
                .Append(value)
                .AppendLine("    </div>")
                .Append(action)
                .AppendLine("</div>");
            return sb.ToString();
        }

        
        /// <summary>
        /// Returns a label div whose title attribute and span text are HTML-encoded. className is
        /// inserted unencoded, so it must be a plain class list.
        /// </summary>
        public static string GetRowLabel(string label, string className = "", string title = "")
        {
            return $@"<div title=""{HtmlUtils.HtmlEncode(title)}"" class=""data-section--label {className}""><span>{HtmlUtils.HtmlEncode(label)}</span></div>";
        }

        /// <summary>
        /// Renders a header and body table inside a table-holder div. Column headers and cell
        /// values are inserted without encoding, and each cell gets the data-section--value and
        /// preserveBreaks classes. For cols {"A","B"} and rows {{"1","2"}}, the output has one
        /// header row with two th cells and one body row with two td cells, joined by CRLF.
        /// </summary>
        public static string GetRowTable(string[] cols, string[][] rows, bool showWhenNoData = false)
        {
            // With no rows, the method returns an empty string. When showWhenNoData is set, it
            // returns a single row holding the localized no-data label with a null value instead.
            if (rows == null || !rows.Any())
            {
                if(!showWhenNoData) return string.Empty;
                return GetRow(GetRowLabel(UIResources.lblNoDataToDisplay), null );
            }
           

            var sb = new StringBuilder();
            sb.Append("" + @"<div class=""table-holder"">").Append(@"<table class=""data-section"">")
                .Append(@"<thead><tr>")
                .Append(string.Join("\r\n", cols.Select(col => "<th>" + col + "</th>")))
                .Append("</tr></thead>")
                .Append("<tbody>")
                .Append(string.Join("\r\n", rows.Select(row => "<tr>" + string.Join("\r\n", row.Select(col => $@"<td class=""data-section--value {"preserveBreaks"}"">{col}</td>")) + "</tr>")))
                .Append("</tbody>")
                .Append("</table>")
                .Append("</div>");

            return sb.ToString();
        }

        /// <summary>
        /// Both item helpers ignore a null builder, so callers can pass an optional target without
        /// checking it.
        /// </summary>
        public static void WriteItemContentEnd(StringBuilder div)
        {
            div?.Append("</div>");
        }

        public static void WriteItemContentStart(string htmlStyleName, StringBuilder div)
        {
            div?.Append(GetItemContentStart(htmlStyleName));
        }

        /// <summary>
        /// Colour for action-button icons, looked up from the greyscale palette each time the
        /// property is read.
        /// </summary>
        public static Color ActionButtonColor => ImagePaletteManager.GetPaletteColorAsColor(ImagePaletteType.Greyscale50);

        #region ClipboardDiagonistic

            /// <summary>
            /// Produces the clipboard diagnostic HTML report as bytes. The thread cultures are
            /// switched to en-US while the model is built and rendered, so numbers and booleans
            /// format the same way whatever the user's settings. They are restored in the finally
            /// block even when rendering throws.
            /// </summary>
            public static byte[] CreateClipboardDiagnosticReport(int clipboardDelay, ClipboardCopyMethod clipboardCopyMethod,
            CredentialCopyOptionMode credentialCopyOption, 
            ClipboardRequesterInformation[] blacklisted, 
            ClipboardRequesterInformation[] whitelisted,
            ClipboardBlacklistConfiguration[] blacklists,
            ClipboardDelayConfiguration[] delays)
        {

            // Both cultures are saved here so the finally block can put them back.
            var saveThread = Thread.CurrentThread.CurrentCulture;
            var saveUiThread = Thread.CurrentThread.CurrentUICulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");

                var sb = new StringBuilder();
                // The black theme gets its own dark stylesheet resource, and every other theme
                // gets the default one.
                var cssName = ThemeManager.Theme == WindowsUITheme.Black
                    ? "Daldevel.RemoteDesktopManager.Resources.CSS.black.ExportHtmlStyleBlack.css"
                    : "Daldevel.RemoteDesktopManager.Resources.CSS.ExportHtmlStyle.css";

                // Anonymous model for the ClipboardDiagnostic template, where each list is a
                // sequence of string arrays, one per table row. A negative clipboardDelay shows
                // the disabled label with the magnitude in parentheses, so -30 renders as the
                // label followed by (30); zero or more prints as is. The Select projections are
                // lazy and run when the template enumerates them, which still happens inside the
                // en-US culture.
                var model = new
                {
                    Settings = new []
                    {
                        new[] { UIResources.lblClearClipboardDelay, clipboardDelay < 0 ? $@"{UIResources.lblDisabled} ({System.Math.Abs(clipboardDelay)})" : clipboardDelay.ToString() },
                        new[] { UIResources.lblClipboardCopyMethod, LocalizationManager.GetEnumText(clipboardCopyMethod) },
                        new[] { UIResources.lblCredentialCopyOptions, LocalizationManager.GetEnumText(credentialCopyOption) },
                    },
                    Delays = delays.Select(delay => new[] { delay.Enabled.ToString(), delay.Description, delay.ProcessNameDisplay, delay.CommandLineDisplay, delay.DelayInMilliseconds.ToString() }),
                    Blacklists = blacklists.Select(bl => new[] { bl.Enabled.ToString(), bl.Description, bl.ProcessNameDisplay, bl.CommandLineDisplay }),
                    WhiteLists = whitelisted.Select(wl => new[] { wl.Id.ToString(), wl.Name, wl.Description, wl.CommandLine, wl.Requester.ToString(), wl.PrivateFormatViolation.ToString()}),
                    Blacklisted = blacklisted.Select(bl => new[] { bl.Id.ToString(), bl.Name, bl.Description, bl.CommandLine, bl.Requester.ToString(), bl.PrivateFormatViolation.ToString() }),
                };

                // A fresh Handlebars environment is used for each report, so the cssText, fontText
                // and image partials registered here never touch the shared overview context.
                var hbContext = Handlebars.Create();
                HtmlAssetManager.RegisterExternalCss(hbContext, "cssText", HtmlAssetManager.GetAssetHtmlCss(cssName, false, null));
                HtmlAssetManager.RegisterExternalFont(hbContext, "fontText", HtmlAssetManager.GetOpenSansCssFont(false));
                // The clipboard SVG in the circle palette becomes the image partial that the
                // template includes.
                hbContext.RegisterTemplate("image", ImageResources.GetSvgRaw(SvgNames.Clipboard, ImagePaletteType.Circle));
                

                // The template is compiled after its partials are registered, then rendered once
                // with the model.
                var template = hbContext.Compile(ReportManager.GetResourceContent("Daldevel.RemoteDesktopManager.Resources.Reports.ClipboardDiagnostic.hbs"));

                sb.AppendLine(template(model, null));

                // StringUtils.ToBytes turns the rendered text into the returned byte array.
                return StringUtils.ToBytes(sb.ToString());
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saveThread;
                Thread.CurrentThread.CurrentUICulture = saveUiThread;
            }
        }

        #endregion

        /// <summary>
        /// Renders the entry overview for the given connections. PrepareTemplates must run first so
        /// that the cached templates exist and the CSS, font and script partials match these
        /// parameters.
        /// </summary>
        public static string Export(List<Connection> connections, string title, HtmlExportParameters parameters)
        {
            PrepareTemplates(parameters);
            var model = GenerateEntryModel(connections, title, parameters);
            return registeredTemplates["Template"](model, null);
        }

        #region DataGridView

        /// <summary>
        /// Renders a data grid model through the DataGridView template in its own Handlebars
        /// environment. Its cssText partial uses the same report GUID as the entry overview CSS and
        /// is registered before the compiled template is invoked.
        /// </summary>
        public static string ExportDataGridView(DataGridViewTemplateModel model)
        {
            var cssName = ThemeManager.Theme == WindowsUITheme.Black
                ? "Daldevel.RemoteDesktopManager.Resources.CSS.black.ExportHtmlStyleBlack.css"
                : "Daldevel.RemoteDesktopManager.Resources.CSS.ExportHtmlStyle.css";
            
            var template = ReportManager.GetResourceContent("Daldevel.RemoteDesktopManager.Resources.Reports.DataGridView.hbs");
            var hbContext = Handlebars.Create();
            var resource = hbContext.Compile(template);
            
            hbContext.RegisterTemplate("cssText", ReportDescriptor.GetCssText(cssName, new Guid("{66079BB7-D174-4E0A-895B-CC9025F52975}"), true));

            return resource(model, null);
        }

        #endregion

        /// <summary>
        /// Returns image markup for an entry, or null for a null connection. Linked images, and
        /// stored images with an MD5, become a base64 PNG img tag. Otherwise fallbacks are tried in
        /// order: a coloured SVG for default coloured images, a custom SVG with the custom image
        /// colour, and the large images of the two PAM descriptor kinds (each only while no result
        /// exists). Then come the SVG in the type's palette and finally the custom large image.
        /// </summary>
        public static string GetImageFromConnection(Connection connection)
        {
            string base64 = null;
            if (connection == null)
                return null;

            // A linked image takes precedence over every other image source.
            if (connection.HasLinkedImage)
            {
                return ImageToBase64WithHtmlTag(GetLargeImage(connection));
            }

            if (connection.HasImage && !string.IsNullOrEmpty(connection.ImageMD5))
            {
                base64 = ImageToBase64WithHtmlTag(GetLargeImage(connection));
            }
            else
            {
                // The type descriptor is used both for the PAM image fallbacks and for the palette
                // of the generic SVG.
                var conTypeDescriptor = ConnectionTypeManager.GetDescriptor(connection);
                
                // A default coloured image name carries its colour. When no colour can be read
                // from the name, the result stays null and the later fallbacks run.
                if (ImageManager.IsDefaultColoredImage(connection))
                {
                    var imageColor = ImageManager.GetColorFromImageName(connection.ImageName);
                    if (imageColor != null)
                    {
                        var drawingColor = (Color)imageColor;
                        base64 = ImageResources.GetSvgRaw(connection.GetSvgName(), drawingColor);
                    }
                }

                if (base64 == null)
                {
                    base64 = ImageResources.GetCustomSvgRaw(connection.GetSvgName(),
                        CustomImageManager.GetCustomImageColorHex(connection.ImageName));
                }

                // Only AnyIdentityPamDescriptor types supply this image. When the cast yields
                // null, the null-conditional call is skipped entirely, including evaluation of
                // connection.PAM.ConnectionSubType.
                var anyIdentityPamDesc = conTypeDescriptor as AnyIdentityPamDescriptor;
                var anyIdentityPam = anyIdentityPamDesc?.GetLargeImage(connection.PAM.ConnectionSubType);
                if (anyIdentityPam != null && base64 == null)
                {
                    base64 = ImageToBase64WithHtmlTag(anyIdentityPam);
                }
                    
                
                // Same pattern for PAM provider descriptors, reading the subtype from PAMProvider
                // instead of PAM.
                var anyIdentityTemplatePamDesc = conTypeDescriptor as AnyIdentityPamProviderTypeDescriptor;
                var anyIdentityTemplatePam = anyIdentityTemplatePamDesc?.GetLargeImage(connection.PAMProvider.ConnectionSubType);
                if (anyIdentityTemplatePam != null && base64 == null)
                {
                    base64 = ImageToBase64WithHtmlTag(anyIdentityTemplatePam);
                }


                // Any non-empty markup found so far ends the search.
                if (!string.IsNullOrEmpty(base64))
                    return base64;

                if (base64 == null)
                {
                    // Generic SVG for the entry's SVG name, coloured with the descriptor's
                    // palette, or the default palette when no descriptor was found.
                    base64 = ImageResources.GetSvgRaw(connection.GetSvgName(), conTypeDescriptor?.ImagePaletteType ?? ImagePaletteType.Default);
                }

                // Last resort, used only when a custom large image can be loaded. The custom SVG
                // is preferred, and the bitmap encoded as an img tag is used when that SVG lookup
                // returns null.
                if (string.IsNullOrEmpty(base64))
                {
                    var customImg = CustomImageManager.LoadCustomLargeImage(connection.ImageName);
                    if (customImg != null)
                        base64 = ImageResources.GetCustomSvgRaw(connection.GetSvgName(), CustomImageManager.GetCustomImageColorHex(connection.ImageName)) ?? ImageToBase64WithHtmlTag(customImg);
                }
            }
            return base64;
        }

        /// <summary>
        /// Formats a date with the application's short or long date format, and returns an empty
        /// string for null. If formatting throws, the exception is logged and its text is returned
        /// as the value.
        /// </summary>
        public static string GetRowValueDate(DateTime? dateTime, bool longDateFormat = false)
        {
            if (!dateTime.HasValue)
                return string.Empty;

            try
            {
                var value = dateTime.Value;
                return value.ToString(FormatManager.GetDateFormat(longDateFormat));
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false, true);
                return ex.ToString();
            }
        }

        /// <summary>
        /// Relative-time text for a date, or empty for null. isUtc selects FormatManager's UTC
        /// conversion path, and addSuffix is passed through unchanged.
        /// </summary>
        public static string GetRowValueDateAgo(DateTime? dateTime, bool isUtc = false, bool addSuffix = true)
        {
            if (!dateTime.HasValue)
                return string.Empty;

            if (!isUtc)
            {
                return FormatManager.ToAgoString(dateTime, addSuffix);
            }

            return FormatManager.UtcToAgoString(dateTime, addSuffix);
        }

        /// <summary>
        /// Wraps the PNG base64 encoding of the image in an img tag with a data URI. When encoding
        /// fails, GetImageToBase64 yields an empty string, so the tag has an empty payload.
        /// </summary>
        public static string ImageToBase64WithHtmlTag(Image image)
        {
            return @"<img src=""data:image/png;base64," + GetImageToBase64(image) + @""" />";
        }

        /// <summary>
        /// Renders the sealed-entry page. The chest image is deployed into the Images asset folder
        /// before the model refers to it by relative path. The Sealed template is read from the
        /// shared cache only after PrepareTemplates has made sure it exists.
        /// </summary>
        public static string Sealed(Connection connection, HtmlExportParameters parameters)
        {
            HtmlAssetManager.DeployAsset("Daldevel.RemoteDesktopManager.Resources.Images.SealedChest.png", "Images");

            var model = new
            {
                Offline = OfflineManager.IsOffline,
                MsgThisIsASealedEntry = MsgResources.ThisIsASealedEntry,
                MsgUnsealingThisEntryWillNotifyTheAdministrators = MsgResources.UnsealingThisEntryWillNotifyTheAdministrators,
                MsgSealedEntryOffline = MsgResources.SealedEntriesCannotBeAccessedInOfflineMode,
                MsgUnseal = UIResources.lblUnsealEntry,
                LockImage = HtmlAssetManager.GetAssetHtmlImage("Images/SealedChest.png", false, null, "150em"),
            };

            PrepareTemplates(parameters);
            return registeredTemplates["Sealed"](model, null);
        }

        /// <summary>
        /// Adds a row only when its value is non-empty, so blank asset fields produce no row.
        /// </summary>
        private static void AddOverviewItemNonEmpty(List<OverviewRow> result, string className, string label, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;

            result.Add(new OverviewRow()
            {
                ClassName = className,
                Label = label,
                Value = value
            });
        }

        /// <summary>
        /// Rows for the PAM additional-information section. The heartbeat date appears only when
        /// the last heartbeat succeeded; otherwise its value is null. The final filter then drops
        /// that row along with any modified-on or modified-by row whose value is blank.
        /// </summary>
        private static OverviewRow[] GenerateAdditionalInfoPamSectionRows(Connection connection)
        {
            List<OverviewRow> result = new List<OverviewRow>()
            {
                new OverviewRow()
                {
                    ClassName = "LastSuccessfulHeartbeat",
                    Label = UIResources.lblLastSuccessfulHeartbeat,
                    Value = connection.PAM.LastHeartbeatSuccessful ? connection.PAM.LastHeartbeatDateTime?.ToString() : null
                }
            };

            if (connection.UpdateDateTime != null)
            {
                result.Add(new OverviewRow()
                {
                    ClassName = "ModifiedOn",
                    Label = UIResources.lblModifiedOn,
                    Value = GetRowValueDate(connection.UpdateDateTime, true)
                });
            }

            result.Add(new OverviewRow()
            {
                ClassName = "ModifiedBy",
                Label = UIResources.lblModifiedBy,
                Value = connection.UpdatedBy
            });

            return result.Where(x => !string.IsNullOrWhiteSpace(x.Value)).ToArray();
        }

        /// <summary>
        /// Asset location rows. The list starts with a spacer row, followed by one row per
        /// non-empty field in the fixed order site, floor, room, rack, rack unit, blade and blade
        /// details.
        /// </summary>
        private static OverviewRow[] GenerateAsset(ConnectionMetaInformation connectionMetaInformation)
        {
            List<OverviewRow> result = new List<OverviewRow>()
            {
                new OverviewRowSpace()
            };

            AddOverviewItemNonEmpty(result, "Site", UIResources.lblSite, connectionMetaInformation.Site);
            AddOverviewItemNonEmpty(result, "Floor", UIResources.lblFloor, connectionMetaInformation.Floor);
            AddOverviewItemNonEmpty(result, "Room", UIResources.lblRoom, connectionMetaInformation.Room);
            AddOverviewItemNonEmpty(result, "Rack", UIResources.lblRack, connectionMetaInformation.Rack);
            AddOverviewItemNonEmpty(result, "RackUnit", UIResources.lblRackUnit, connectionMetaInformation.RackUnit);
            AddOverviewItemNonEmpty(result, "Blade", UIResources.lblBlade, connectionMetaInformation.Blade);
            AddOverviewItemNonEmpty(result, "BladeDetails", UIResources.lblBladeDetails, connectionMetaInformation.BladeDetails);

            return result.ToArray();
        }

        /// <summary>
        /// Connection-specific rows come from the connector descriptor matching the entry's type
        /// and subtype. No matching descriptor yields an empty array, and rows with empty values
        /// are dropped.
        /// </summary>
        private static OverviewRow[] GenerateConnectionSectionRows(
            Connection connection,
            HtmlExportParameters parameters,
            bool isSubConnection = false)
        {
            var rows = new List<OverviewRow>();
            
            var connectorDescriptor = ConnectionTypeManager.FindConnector(connection.ConnectionType, connection.ConnectionSubType);
            if (connectorDescriptor == null)
                return Array.Empty<OverviewRow>();

            rows.AddRange(connectorDescriptor.ExportToHtml(connection, parameters, isSubConnection)
                .Where(x => !string.IsNullOrEmpty(x.Value)));

            return rows.ToArray();
        }

        /// <summary>
        /// Builds the custom field table from the five fixed fields plus any extra field entities.
        /// Returns null when all five fixed values are blank and there are no extra entities.
        /// Otherwise each non-empty fixed field and each extra entity becomes a name/value row, and
        /// hidden fields are rendered as sensitive entries with action buttons.
        /// </summary>
        private static OverviewTable GenerateCustomFieldSection(Connection connection, HtmlExportParameters parameters)
        {
            var meta = connection.MetaInformation;
            if (new[]
                {
                    meta.GetCustomField1ValueOrSensitive(),
                    meta.GetCustomField2ValueOrSensitive(),
                    meta.GetCustomField3ValueOrSensitive(),
                    meta.GetCustomField4ValueOrSensitive(),
                    meta.GetCustomField5ValueOrSensitive()
                }.All(string.IsNullOrWhiteSpace))
            {
                if (meta.CustomFieldEntities == null || meta.CustomFieldEntities.Length == 0)
                    return null;
            }

            var customFieldEntities = new List<CustomFieldEntity>();

            // Each fixed field is copied into a CustomFieldEntity whose Tag holds its number from
            // 1 to 5; the tag later selects the copy action and the sensitive property name. A
            // missing title falls back to the numbered default title, and a hidden field is typed
            // as a password.
            if (!string.IsNullOrEmpty(meta.GetCustomField1ValueOrSensitive()))
            {
                var customFieldEntity = new CustomFieldEntity();
                customFieldEntity.CustomFieldTitle = string.IsNullOrEmpty(meta.CustomField1Title) ? UIResources.lblCustomFieldTitle1 : meta.CustomField1Title;
                customFieldEntity.CustomFieldHidden = meta.CustomField1Hidden;
                customFieldEntity.CustomFieldType = meta.CustomField1Hidden ? CustomFieldType.Password : CustomFieldType.Text;
                customFieldEntity.SetCustomFieldValueOrSensitive(meta.GetCustomField1ValueOrSensitive());
                customFieldEntity.Tag = 1;
                customFieldEntities.Add(customFieldEntity);
            }

            if (!string.IsNullOrEmpty(meta.GetCustomField2ValueOrSensitive()))
            {
                var customFieldEntity = new CustomFieldEntity();
                customFieldEntity.CustomFieldTitle = string.IsNullOrEmpty(meta.CustomField2Title) ? UIResources.lblCustomFieldTitle2 : meta.CustomField2Title;
                customFieldEntity.CustomFieldHidden = meta.CustomField2Hidden;
                customFieldEntity.CustomFieldType = meta.CustomField2Hidden ? CustomFieldType.Password : CustomFieldType.Text;
                customFieldEntity.SetCustomFieldValueOrSensitive(meta.GetCustomField2ValueOrSensitive());
                customFieldEntity.Tag = 2;
                customFieldEntities.Add(customFieldEntity);
            }

            if (!string.IsNullOrEmpty(meta.GetCustomField3ValueOrSensitive()))
            {
                var customFieldEntity = new CustomFieldEntity();
                customFieldEntity.CustomFieldTitle = string.IsNullOrEmpty(meta.CustomField3Title) ? UIResources.lblCustomFieldTitle3 : meta.CustomField3Title;
                customFieldEntity.CustomFieldHidden = meta.CustomField3Hidden;
                customFieldEntity.CustomFieldType = meta.CustomField3Hidden ? CustomFieldType.Password : CustomFieldType.Text;
                customFieldEntity.SetCustomFieldValueOrSensitive(meta.GetCustomField3ValueOrSensitive());
                customFieldEntity.Tag = 3;
                customFieldEntities.Add(customFieldEntity);
            }

            if (!string.IsNullOrEmpty(meta.GetCustomField4ValueOrSensitive()))
            {
                var customFieldEntity = new CustomFieldEntity();
                customFieldEntity.CustomFieldTitle = string.IsNullOrEmpty(meta.CustomField4Title) ? UIResources.lblCustomFieldTitle4 : meta.CustomField4Title;
                customFieldEntity.CustomFieldHidden = meta.CustomField4Hidden;
                customFieldEntity.CustomFieldType = meta.CustomField4Hidden ? CustomFieldType.Password : CustomFieldType.Text;
                customFieldEntity.Tag = 4;
                customFieldEntity.SetCustomFieldValueOrSensitive(meta.GetCustomField4ValueOrSensitive());
                customFieldEntities.Add(customFieldEntity);
            }

            if (!string.IsNullOrEmpty(meta.GetCustomField5ValueOrSensitive()))
            {
                var customFieldEntity = new CustomFieldEntity();
                customFieldEntity.CustomFieldTitle = string.IsNullOrEmpty(meta.CustomField5Title) ? UIResources.lblCustomFieldTitle5 : meta.CustomField5Title;
                customFieldEntity.CustomFieldHidden = meta.CustomField5Hidden;
                customFieldEntity.CustomFieldType = meta.CustomField5Hidden ? CustomFieldType.Password : CustomFieldType.Text;
                customFieldEntity.Tag = 5;
                customFieldEntity.SetCustomFieldValueOrSensitive(meta.GetCustomField5ValueOrSensitive());
                customFieldEntities.Add(customFieldEntity);
            }

            // Extra fields keep their own title, hidden flag and type, but get no Tag, so they get
            // neither a sensitive property name nor a copy button. An untitled extra field is
            // numbered after the fixed ones: index 0 becomes field 6, index 1 field 7.
            var extraFieldCount = meta.CustomFieldEntities?.Length ?? 0;
            for (int i = 0; i < extraFieldCount; i++)
            {
                var entity = new CustomFieldEntity();
                entity.CustomFieldTitle = meta.CustomFieldEntities[i].CustomFieldTitle;
                entity.CustomFieldHidden = meta.CustomFieldEntities[i].CustomFieldHidden;
                entity.CustomFieldType = meta.CustomFieldEntities[i].CustomFieldType;
                entity.SetCustomFieldValueOrSensitive(meta.CustomFieldEntities[i].GetCustomFieldValueOrSensitive());
                if (string.IsNullOrEmpty(entity.CustomFieldTitle))
                {
                    entity.CustomFieldTitle = string.Format(UIResources.lblCustomFieldTitleX, i + 6);
                }

                customFieldEntities.Add(entity);
            }

            // Permissions come from the engine that owns the connection. Sending is allowed only
            // in interactive exports, when the data source enables it, and when the user may copy
            // the password.
            var engine = EngineCurrencyManager.EngineOrDefault(connection);
            var canViewSensitiveInformation = engine.Role.CanViewSensitiveInformation(connection);
            var canCopyPassword = engine.Security.CanCopyPassword(connection);
            var allowDaldevelSend =
                (parameters.Mode == HtmlExportMode.Interactive && engine.DataSourceSettings.EnableDaldevelSend) & canCopyPassword;

            // Maps a tagged fixed field to its sensitive property path; for example, Tag 3 gives
            // MetaInformation.CustomField3ValueSensitive. Untagged extra fields get an empty
            // string.
            static string GetSensitivePropertyName(CustomFieldEntity customFieldEntity)
            {
                if (customFieldEntity.Tag is int index)
                    return string.Format("MetaInformation.CustomField{0}ValueSensitive", index);

                return string.Empty;
            }

            // Returns the copy button for fixed fields 1 to 5, enabled according to
            // canCopyPassword. Any other tag, or no tag, yields null.
            ActionButton GetCopyButton(CustomFieldEntity customFieldEntity)
            {
                if (customFieldEntity.Tag is int index)
                {
                    switch (index)
                    {
                        case 1:
                            return OverviewRow.CreateCopyButton(canCopyPassword, ProtocolHandlerExecuteAction.CopyCustomField1);
                        case 2:
                            return OverviewRow.CreateCopyButton(canCopyPassword, ProtocolHandlerExecuteAction.CopyCustomField2);
                        case 3:
                            return OverviewRow.CreateCopyButton(canCopyPassword, ProtocolHandlerExecuteAction.CopyCustomField3);
                        case 4:
                            return OverviewRow.CreateCopyButton(canCopyPassword, ProtocolHandlerExecuteAction.CopyCustomField4);
                        case 5:
                            return OverviewRow.CreateCopyButton(canCopyPassword, ProtocolHandlerExecuteAction.CopyCustomField5);
                    }
                }

                return null;
            }

            var customFieldTable = new OverviewTable();
            customFieldTable.Headers = new[]
            {
                UIResources.lblName,
                UIResources.lblValue
            };

            // One table row per entity: the title first, then either the plain value or, for
            // hidden fields, the sensitive value. A sensitive entry also carries the export
            // password, a flag set for non-interactive modes, and reveal, send and copy buttons.
            customFieldTable.Rows = customFieldEntities.Select(customFieldEntity =>
            {
                return new OverviewTable.Entry[]
                {
                    new OverviewTable.Entry(customFieldEntity.CustomFieldTitle, false),
                    customFieldEntity.CustomFieldHidden ?
                        new OverviewTable.Entry(customFieldEntity.CustomFieldValueSensitive, parameters.Password, parameters.Mode != HtmlExportMode.Interactive,
                            new ActionButton[]
                            {
                                OverviewRow.CreateRevealItemButton(canViewSensitiveInformation, ProtocolHandlerExecuteAction.CopyUsername, null), 
                                OverviewRow.CreateSendButton(allowDaldevelSend, connection, GetSensitivePropertyName(customFieldEntity), "","")
                                , GetCopyButton(customFieldEntity)
                            }
                        ) :
                        new OverviewTable.Entry(customFieldEntity.CustomFieldValue, false),
                };
            }).ToArray();

            customFieldTable.Value = customFieldEntities.Count > 0 ? "Table" : string.Empty;
            return customFieldTable;
        }

        /// <summary>
        /// Data entries can list several connection types, and each descriptor contributes its own
        /// rows. A spacer row follows each type's rows when there is more than one type, and rows
        /// whose value is blank are filtered out at the end.
        /// </summary>
        private static OverviewRow[] GenerateDataEntrySectionRows(
            Connection connection,
            HtmlExportParameters parameters,
            bool isSubConnection = false)
        {
            var rows = new List<OverviewRow>();

            foreach (var dataEntryConnectionTypeInfo in connection.DataEntry.ConnectionTypes)
            {
                var descriptor = DataEntryConnectionTypeManager.Find(dataEntryConnectionTypeInfo.DataEntryConnectionType, dataEntryConnectionTypeInfo.SubConnectionType);
                if (descriptor == null)
                {
                    LogManager.LogInfo($"No type descriptor for {dataEntryConnectionTypeInfo.DataEntryConnectionType}-{dataEntryConnectionTypeInfo.SubConnectionType}");
                    break;
                }
                rows.AddRange(descriptor.ExportToHtml(connection, parameters, isSubConnection));

                if(connection.DataEntry.ConnectionTypes.Count > 1)
                    rows.Add(new OverviewRowSpace());
            }

            return rows.Where(x => !string.IsNullOrWhiteSpace(x.Value)).ToArray();
        }

        /// <summary>
        /// Returns the description row, or null. URL mode with a non-blank URL yields a link row
        /// with an open-web button, using the formatted URL as both text and href. Otherwise a
        /// plain row is returned when either the text or the RTF is non-blank, converting RTF to
        /// text in rich-text mode; with neither, the result is null and callers skip it.
        /// </summary>
        private static OverviewRow GenerateDescriptionRow(Connection connection)
        {
            if (connection.DescriptionMode == DescriptionMode.Url &&
                !string.IsNullOrWhiteSpace(connection.DescriptionUrl))
            {
                var url = connection.GetDescriptionUrlFormatted();

                return new OverviewRowHref()
                {
                    ClassName = "Description",
                    Label = UIResources.lblDescription,
                    Value = url,
                    Href = url,
                    ButtonSvg = ImageResources.GetSvgRaw(SvgNames.OpenWeb, ActionButtonColor)
                };
            }

            if (!string.IsNullOrWhiteSpace(connection.Description) || !string.IsNullOrWhiteSpace(connection.DescriptionRtf))
            {
                return new OverviewRow()
                {
                    ClassName = "Description",
                    Label = UIResources.lblDescription,
                    Value = connection.DescriptionMode == DescriptionMode.RichText ? RtfHelper.ToText(connection.DescriptionRtf) : connection.Description
                };
            }

            return null;
        }

        /// <summary>
        /// Assembles the overview model. Warnings are computed from the first connection only. Each
        /// connection is then resolved through VariableManager at depth 0, and its sections come
        /// from type-specific builders, while custom fields, assets and sub-connections are built
        /// the same way for every type.
        /// </summary>
        private static OverviewModel GenerateEntryModel(List<Connection> connections, string title, HtmlExportParameters parameters)
        {
            var engine = EngineCurrencyManager.CurrentUIEngine;
            var model = new OverviewModel()
            {
                FileName = title,
                Warnings = GenerateWarnings(connections.FirstOrDefault(), parameters, engine),
            };

            var entries = new List<OverviewEntry>();
            foreach (var baseConnection in connections)
            {
                // Variables are resolved before any text is read, so titles and rows show expanded
                // values; the interactive flag is passed on to the resolver.
                var connection = VariableManager.ApplyVariables(false,
                    parameters.Mode == HtmlExportMode.Interactive, baseConnection, 0);

                var entry = new OverviewEntry();

                // Temporary access warnings are queried only when the temporary access manager is
                // ready for this engine; otherwise the entry gets none.
                if (TemporaryAccessManager.IsReady(engine))
                {
                    entry.TemporaryAccessWarnings = GetTemporaryAccessWarningMessages(connection, engine);
                }

                entry.Title = connection.GetNameExpanded();
                entry.SubTitle = ConnectionTypeManager.GetTypeName(connection);
                entry.Image = GetImageFromConnection(connection);

                // Contacts, data entries, PAM accounts and CyberArk accounts have dedicated
                // general builders. Every other type uses the generic builder, which also receives
                // the export mode for resolving the folder name.
                entry.GeneralRows = connection.ConnectionType switch
                {
                    ConnectionType.ContactSection => GenerateGeneralContactSectionRows(connection),
                    ConnectionType.DataEntry => GenerateGeneralDataEntrySectionRows(connection),
                    ConnectionType.Pam => GenerateGeneralPamSectionRows(connection),
                    ConnectionType.CyberArkAccount => GenerateGeneralCyberArkAccountSectionRows(connection),
                    _ => GenerateGeneralSectionRows(connection, parameters.Mode)
                };

                // Connection rows come from data entry descriptors, from PAM account or provider
                // descriptors, or from the connector descriptor for all other types.
                entry.ConnectionRows = connection.ConnectionType switch
                {
                    ConnectionType.DataEntry => GenerateDataEntrySectionRows(connection, parameters),
                    ConnectionType.Pam => GeneratePamSectionRows(connection, parameters),
                    ConnectionType.PamProvider => GeneratePamProviderSectionRows(connection, parameters),
                    _ => GenerateConnectionSectionRows(connection, parameters)
                };

                entry.CustomFieldTable = GenerateCustomFieldSection(connection, parameters);
                // PAM accounts show heartbeat and modification details, and every other type uses
                // the standard additional-information builder.
                entry.AdditionalInfoRows = connection.ConnectionType == ConnectionType.Pam ? GenerateAdditionalInfoPamSectionRows(connection) : GenerateAdditionalInfoSectionRows(connection, parameters);
                entry.AssetRows = GenerateAsset(connection.MetaInformation);
                entry.SubConnectionOverviews = GenerateSubConnectionSection(connection, parameters);

                entries.Add(entry);
            }
            model.Entries = entries.ToArray();
            return model;
        }

        /// <summary>
        /// General rows for contact sections: a folder row for top-level entries whose folder
        /// differs from their name, then the description and keywords. Blank rows are dropped.
        /// </summary>
        private static OverviewRow[] GenerateGeneralContactSectionRows(Connection connection, bool isSubConnection = false)
        {
            var rows = new List<OverviewRow>();
            
            if (connection.GroupMain != connection.Name && !isSubConnection)
            {
                rows.Add(new OverviewRow()
                {
                    ClassName = "Group",
                    Label = UIResources.lblFolder,
                    Value = connection.GroupMain
                });
            }

            var descriptionRow = GenerateDescriptionRow(connection);
            if (descriptionRow != null)
                rows.Add(descriptionRow);

            GenerateKeywords(connection, connection.MetaInformation, rows);
            return rows.Where(x => !string.IsNullOrWhiteSpace(x.Value)).ToArray();
        }

        /// <summary>
        /// General rows for CyberArk accounts: name, address, domain and platform, each added only
        /// when non-empty.
        /// </summary>
        private static OverviewRow[] GenerateGeneralCyberArkAccountSectionRows(Connection connection)
        {
            List<OverviewRow> result = new List<OverviewRow>();
            
            void AddOverview(string value, string name, string label)
            {
                if (string.IsNullOrEmpty(value))
                    return;

                result.Add(new OverviewRow()
                {
                    ClassName = name, 
                    Label = label,
                    Value = value
                });
            }

            AddOverview(connection.CyberArkAccount.Name, "Name", UIResources.lblName);
            AddOverview(connection.CyberArkAccount.Address, "Address", UIResources.lblAddress);
            AddOverview(connection.CyberArkAccount.Domain, "Domain", UIResources.lblDomain);
            AddOverview(connection.CyberArkAccount.PlatformID, "Platform", UIResources.lblPlatform);

            return result.ToArray();
        }

        /// <summary>
        /// General rows for data entries. The website is the first non-empty of download URL, URL
        /// and main URL. Top-level entries show it as a link row with an open-web button, and
        /// sub-connections show it as plain text. The resource and owner labels use the entry's
        /// custom label text when it is set.
        /// </summary>
        private static OverviewRow[] GenerateGeneralDataEntrySectionRows(Connection connection, bool isSubConnection = false)
        {
            var rows = new List<OverviewRow>();

            if (connection.GroupMain != connection.Name && !isSubConnection)
            {
                rows.Add(new OverviewRow()
                {
                    ClassName = "Folder",
                    Label = UIResources.lblFolder,
                    Value = connection.GroupMain
                });
            }

            var descriptionRow = GenerateDescriptionRow(connection);
            if (descriptionRow != null)
                rows.Add(descriptionRow);

            string descriptionUrl = new[] {connection.DataEntry.DownloadUrl, connection.DataEntry.Url, connection.DataEntry.UrlMain }.FirstOrDefault(x => !string.IsNullOrEmpty(x));

            rows.Add(isSubConnection ? new OverviewRow()
            {
                ClassName = "DescriptionUrl",
                Label = UIResources.lblWebsite,
                Value = descriptionUrl
            } : new OverviewRowHref()
            {
                ClassName = "DescriptionUrl",
                Label = UIResources.lblWebsite,
                Value = descriptionUrl,
                Href = descriptionUrl,
                ButtonSvg = ImageResources.GetSvgRaw(SvgNames.OpenWeb, ActionButtonColor)
            });

            // An expiration equal to DateTime.MinValue counts as unset and produces no row.
            if (connection.MetaInformation.Expiration != null)
            {
                if (connection.MetaInformation.Expiration.Value != DateTime.MinValue)
                {
                    rows.Add(new OverviewRow()
                    {
                        ClassName = "Expiration",
                        Label = UIResources.lblExpirationDate,
                        Value = GetRowValueDate(connection.MetaInformation.Expiration)
                    });
                }
            }
             
            GenerateKeywords(connection, connection.MetaInformation, rows);

            rows.Add(new OverviewRow()
            {
                ClassName = "MachineName",
                Label = string.IsNullOrEmpty(connection.MetaInformation.ResourceText) ? UIResources.lblResource : connection.MetaInformation.ResourceText,
                Value = connection.DataEntry.Host
            });

            rows.Add(new OverviewRow()
            {
                ClassName = "Employee",
                Label = string.IsNullOrEmpty(connection.MetaInformation.OwnerText) ? UIResources.lblOwner : connection.MetaInformation.OwnerText,
                Value = connection.DataEntry.Employee
            });

            return rows.Where(x => !string.IsNullOrWhiteSpace(x.Value)).ToArray();
        }

        /// <summary>
        /// General rows for PAM accounts: the folder when it differs from the name, the provider
        /// name when a provider ID is set, then the description. Blank rows are dropped.
        /// </summary>
        private static OverviewRow[] GenerateGeneralPamSectionRows(Connection connection)
        {
            var rows = new List<OverviewRow>();

            if (connection.GroupMain != connection.Name)
            {
                rows.Add(new OverviewRow()
                {
                    ClassName = "Folder",
                    Label = UIResources.lblFolder,
                    Value = connection.GroupMain
                });
            }
            if (connection.PAM.ProviderId != null)
            {
                rows.Add(new OverviewRow()
                {
                    ClassName = "Provider",
                    Label = UIResources.lblProvider,
                    Value = connection.PAM.ProviderName
                });
            }

            var descriptionRow = GenerateDescriptionRow(connection);
            if (descriptionRow != null)
                rows.Add(descriptionRow);

            return rows.Where(x => !string.IsNullOrWhiteSpace(x.Value)).ToArray();
        }

        /// <summary>
        /// Generic general rows: folder, vault for entries in an external repository, description,
        /// expiration and keywords, with blank rows filtered out.
        /// </summary>
        private static OverviewRow[] GenerateGeneralSectionRows(
            Connection connection,
            HtmlExportMode exportMode,
            bool isSubConnection = false)
        {
            var rows = new List<OverviewRow>();

            if (connection.GroupMain != connection.Name && !isSubConnection)
            {
                var groupName = connection.GroupMain;

                // In interactive exports, the folder name goes through variable replacement
                // against its own group entry when that group can be found. Otherwise the raw name
                // is shown.
                if (exportMode == HtmlExportMode.Interactive && !string.IsNullOrWhiteSpace(groupName))
                {
                    var parentGroupNameConnection = EngineCurrencyManager.DataSourceEngine.FindConnectionGroup(groupName);
                    if (parentGroupNameConnection != null)
                    {
                        groupName = VariableManager.ReplaceVariables(groupName, parentGroupNameConnection);
                    }
                }

                if (!string.IsNullOrWhiteSpace(groupName))
                {
                    rows.Add(new OverviewRow()
                    {
                        ClassName = "Group",
                        Label = UIResources.lblFolder,
                        Value = groupName
                    });
                }
            }

            // The vault row names the external repository, looked up by converting RepositoryID to
            // a Guid.
            if (connection.IsExternalRepository)
            {
                rows.Add(new OverviewRow()
                {
                    ClassName = "Vault",
                    Label = UIResources.lblVault,
                    Value = RepositoryManager.GetRepositoryName(connection.RepositoryID.ToGuid())
                });
            }

            var descriptionRow = GenerateDescriptionRow(connection);
            if (descriptionRow != null)
                rows.Add(descriptionRow);

            var meta = connection.MetaInformation;
            
            if (meta.Expiration != null)
            {
                if (meta.Expiration.Value != DateTime.MinValue)
                {
                    rows.Add(new OverviewRow()
                    {
                        ClassName = "Expiration",
                        Label = UIResources.lblExpirationDate,
                        Value = GetRowValueDate(meta.Expiration)
                    });
                }
            }

            GenerateKeywords(connection, meta, rows);
            return rows.Where(x => !string.IsNullOrWhiteSpace(x.Value)).ToArray();
        }

        /// <summary>
        /// Provider rows come from the descriptor matching the provider's PAM type, subtype and
        /// template ID. With no descriptor, the miss is logged and no rows are returned.
        /// </summary>
        private static OverviewRow[] GeneratePamProviderSectionRows(Connection connection, HtmlExportParameters parameters)
        {
            var descriptor = PamProviderTypeManager.Find(connection.PAMProvider.PamType,
                connection.PAMProvider.ConnectionSubType,
                connection.PAMProvider.AnyIdentityTemplateID);
            if (descriptor != null)
            {
                return descriptor.ExportToHtml(connection, parameters);
            }

            LogManager.LogInfo($"No type descriptor for PAM provider {connection.PAMProvider.PamType}-{connection.PAMProvider.ConnectionSubType}-{connection.PAMProvider.AnyIdentityTemplateID}");
            return Array.Empty<OverviewRow>();
        }

        /// <summary>
        /// Same lookup for PAM accounts, using the account's PAM type, subtype and template ID.
        /// </summary>
        private static OverviewRow[] GeneratePamSectionRows(Connection connection, HtmlExportParameters parameters)
        {
            var descriptor = PamTypeManager.Find(connection.PAM.PamType,
                connection.PAM.ConnectionSubType,
                connection.PAM.AnyIdentityTemplateID);
            if (descriptor != null)
            {
                return descriptor.ExportToHtml(connection, parameters);
            }

            LogManager.LogInfo($"No type descriptor for PAM account {connection.PAM.PamType}-{connection.PAM.ConnectionSubType}-{connection.PAM.AnyIdentityTemplateID}");
            return Array.Empty<OverviewRow>();
        }

        /// <summary>
        /// PAM warnings: an error sync status, the first checked-out checkout with its user name,
        /// and a lock notice when any checkout has disabled privileges. Only the first checkout of
        /// each status is reported.
        /// </summary>
        private static OverviewWarning[] GeneratePamWarnings(Connection connection, ConnectionEngine engine)
        {
            var warnings = new List<OverviewWarning>();

            var pamSyncStatus = PamVaultManager.GetSyncStatus(connection, engine);
            if (pamSyncStatus == PamSyncStatus.Error)
            {
                warnings.Add(new OverviewWarning(string.Empty, UIResources.lblOutOfSync, WarningStateColor.Error));
            }

            var pamEntry = engine.DataSource.Pam.ToPamAccountViewModel(connection);
            if (!ArrayUtils.IsNullOrEmpty(pamEntry.Checkouts))
            {
                var checkout = pamEntry.Checkouts.FirstOrDefault(x => x.Status == PamCheckoutStatus.CheckedOut);
                if (checkout != null)
                {
                    warnings.Add(new OverviewWarning(
                        string.Format(UIResources.lblCheckedOutByX, checkout.UserName),
                        UIResources.lblCheckedOut, WarningStateColor.Warning));
                }

                var disabledPrivilegesCk = pamEntry.Checkouts.FirstOrDefault(x => x.Status == PamCheckoutStatus.DisabledPrivileges);
                if (disabledPrivilegesCk != null)
                {
                    warnings.Add(new OverviewWarning(string.Empty, MsgResources.PAMCredentialHasBeenLockedDueInabilityRevokePrivilegedRightsDuringCheckIn, WarningStateColor.Error));
                }
            }

            return warnings.ToArray();
        }

        /// <summary>
        /// Builds overviews for the entry's direct children plus the sub-connections the engine
        /// finds for it. Each is resolved at variable depth 1, and its rows come from the
        /// sub-connection variants of the builders. Those omit the folder row and, for data
        /// entries, show the website as plain text.
        /// </summary>
        private static SubConnectionOverview[] GenerateSubConnectionSection(Connection connection, HtmlExportParameters parameters)
        {
            var interactiveMode = parameters.Mode == HtmlExportMode.Interactive;

            var subConnectionList = new List<SubConnectionOverview>();
            var engine = EngineCurrencyManager.CurrentUIEngine;

            var allSubConnections = new List<Connection>();
            allSubConnections.AddRange(connection.Children);
            allSubConnections.AddRange(engine.FindSubConnections(connection));

            foreach (var baseSubConnection in allSubConnections.ToArray())
            {
                var subConnectionOverview = new SubConnectionOverview();

                var resolvedSubConnection = VariableManager.ApplyVariables(false, interactiveMode, baseSubConnection, 1);

                subConnectionOverview.Title = resolvedSubConnection.GetNameExpanded();
                subConnectionOverview.SubTitle = ConnectionTypeManager.GetTypeName(resolvedSubConnection);
                subConnectionOverview.Image = GetImageFromConnection(resolvedSubConnection);

                // The type is read from the unresolved entry, while every builder receives the
                // resolved copy.
                switch (baseSubConnection.ConnectionType)
                {
                    case ConnectionType.ContactSection:
                    {
                        subConnectionOverview.GeneralSubRows = GenerateGeneralContactSectionRows(resolvedSubConnection, true);
                        subConnectionOverview.ConnectionSubRows = GenerateConnectionSectionRows(resolvedSubConnection, parameters, true);
                    }
                    break;
                    case ConnectionType.DataEntry:
                    {
                        subConnectionOverview.GeneralSubRows = GenerateGeneralDataEntrySectionRows(resolvedSubConnection, true);
                        subConnectionOverview.ConnectionSubRows = GenerateDataEntrySectionRows(resolvedSubConnection, parameters, true);
                    }
                    break;
                    default:
                    {
                        subConnectionOverview.GeneralSubRows = GenerateGeneralSectionRows(resolvedSubConnection, parameters.Mode, true);
                        subConnectionOverview.ConnectionSubRows = GenerateConnectionSectionRows(resolvedSubConnection, parameters, true);
                    }
                    break;
                }

                subConnectionOverview.AdditionalSubRows = GenerateAdditionalInfoSectionRows(resolvedSubConnection, parameters);
                subConnectionList.Add(subConnectionOverview);
            }
            return subConnectionList.ToArray();
        }

        /// <summary>
        /// Warnings for the overview header; PAM accounts get only the PAM warnings. Other entries
        /// get a danger warning naming sealed or unsealed for any seal state other than none. They
        /// also get a risky-event warning when risky events are enabled, the entry contains one,
        /// and no event hash is stored for this connection ID.
        /// </summary>
        private static OverviewWarning[] GenerateWarnings(Connection connection, HtmlExportParameters parameters, ConnectionEngine engine)
        {
            if (connection.ConnectionType == ConnectionType.Pam)
            {
                return GeneratePamWarnings(connection, engine);
            }

            var warnings = new List<OverviewWarning>();

            if (connection.SealState != SealState.None)
            {
                warnings.Add(new OverviewWarning(string.Empty, connection.SealState == SealState.Sealed ? BusinessResources.SealState_Sealed : BusinessResources.SealState_Unsealed, WarningStateColor.Danger));
            }

            if (EventManager.RiskyEvents(engine) == RiskyEvents.Enable && EventManager.ContainsRiskyEvent(connection))
            {
                if (OptionManager.OptionExtension.EventHash.All(x => x.ConnectionGuid != connection.ID))
                {
                    warnings.Add(new OverviewWarning(MsgResources.EntryContainsCommandLineScriptEvent, MsgResources.EntryContainsCommandLineScriptEvent, WarningStateColor.Danger));
                }
            }

            return warnings.ToArray();
        }

        /// <summary>
        /// Loads the themed stylesheet text for a report GUID and appends the theme to reportID
        /// through ref, so "{guid}" becomes "{guid}-dark" or "{guid}-light". The GUID is parsed
        /// before the suffix is added, and RegisterCssReport uses the suffixed value as the asset
        /// file name.
        /// </summary>
        private static string GetCssReportContent(ref string reportID)
        {
            var guidReportID = new Guid(reportID);

            string cssName;

            if (ThemeManager.Theme == WindowsUITheme.Black)
            {
                cssName = "Daldevel.RemoteDesktopManager.Resources.CSS.black.ExportHtmlStyleBlack.css";
                reportID += "-dark";
            }
            else
            {
                cssName = "Daldevel.RemoteDesktopManager.Resources.CSS.ExportHtmlStyle.css";
                reportID += "-light";
            }

            return ReportDescriptor.GetCssText(cssName, guidReportID, false);
        }

        /// <summary>
        /// PNG base64 encoding of an image; any exception is logged and turned into an empty
        /// string.
        /// </summary>
        private static string GetImageToBase64(Image image)
        {
            string imgBase64Value;
            try
            {
                imgBase64Value = ImageUtils.ImageToBase64(image, ImageFormat.Png);
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex, false, true);
                return string.Empty;
            }

            return imgBase64Value;
        }

        /// <summary>
        /// With an export password, the decryption script is loaded and each %Name% placeholder is
        /// replaced by its localized text. Without a password, the script partial is empty.
        /// </summary>
        private static string GetJavascript(HtmlExportParameters parameters)
        {
            if (!StringUtils.IsNullOrEmpty(parameters.Password))
            {
                return ManifestManager.GetText("Daldevel.RemoteDesktopManager.Resources.Javascript.jsencryption.js")
                    .Replace("%PleaseEnterThePassword%", UIResources.lblPleaseEnterThePassword)
                    .Replace("%InvalidDecryptionKey%", UIResources.lblInvalidPassword)
                    .Replace("%EnterPassword%", UIResources.lblEnterPassword)
                    .Replace("%Cancel%", UIResources.lblCancel)
                    .Replace("%OK%", UIResources.butOk)
                    .Replace("%BadKey%", UIResources.lblBadKey)
                    .Replace("%DecryptionErrorMaybeBadCipher%", UIResources.lblDecryptionErrorMaybeBadCipher)
                    .Replace("%DecryptionErrorMaybeBadKey%", UIResources.lblDecryptionErrorMaybeBadKey)
                    .Replace("%InvalidKeySizeSpecified%", UIResources.lblInvalidKeySizeSpecified);
            }

            return string.Empty;
        }

        /// <summary>
        /// Single large-image lookup shared by both image branches of GetImageFromConnection.
        /// </summary>
        private static Image GetLargeImage(Connection connection)
        {
            return ImageManager.GetLargeImage(connection);
        }

        /// <summary>
        /// Builds one warning per kind of active temporary access: launch, execute action, view
        /// credentials and permission set. Each uses the first matching request and is added only
        /// when that request has an expiration date, which is shown in local time. Online lookups
        /// are requested only when the connection manager is ready and the engine is not offline.
        /// </summary>
        private static TemporaryAccessWarning[] GetTemporaryAccessWarningMessages(Connection connection, ConnectionEngine engine)
        {
            var activeAccessRequests = TemporaryAccessManager.GetActiveAccessRequests(connection.ID, engine.Context.User.UserID, ConnectionManager.IsReady && !engine.IsOffline, false, engine);
            if (activeAccessRequests.Length <= 0)
            {
                return Array.Empty<TemporaryAccessWarning>();
            }

            List<TemporaryAccessWarning> warnings = new List<TemporaryAccessWarning>();

            // The title is the authorized-by text, followed by " | " and the authorization message
            // when one exists; a message M gives the formatted label then " | M". The details
            // carry the granted right and its expiry.
            void AddWarning(List<TemporaryAccessWarning> list, string details, string message, string authorizedBy)
            {
                var warning = string.Format(UIResources.lblAuthorizedByX, authorizedBy);
                if (!string.IsNullOrEmpty(message))
                    warning += $" | {message}";

                list.Add(new TemporaryAccessWarning()
                {
                    Title = warning,
                    Details = details
                });
            }

            if (activeAccessRequests.Any(r => r.ResolvedAction == AccessRequestAction.LaunchEntry))
            {
                var request = activeAccessRequests.FirstOrDefault(r => r.ResolvedAction == AccessRequestAction.LaunchEntry);
                if(request != null)
                {
                    if (request.AuthorizationExpirationDate != null)
                    {
                        AddWarning(warnings, string.Format(UIResources.lblYouHaveTheRightToUseThisEntryUntilX, FormatManager.FormatDateTime(request.AuthorizationExpirationDate.Value.ToLocalTime())),
                            request.AuthorizationMessage, request.AuthorizedLoggedUserName);
                    }
                }
            }

            if (activeAccessRequests.Any(r => r.ResolvedAction == AccessRequestAction.ExecuteEntryAction))
            {
                var request = activeAccessRequests.FirstOrDefault(r => r.ResolvedAction == AccessRequestAction.ExecuteEntryAction);
                if (request != null)
                {
                    if (request.AuthorizationExpirationDate != null)
                    {
                        AddWarning(warnings, string.Format(UIResources.lblYouHaveTheRightToExecuteThisEntryUntilX, FormatManager.FormatDateTime(request.AuthorizationExpirationDate.Value.ToLocalTime())),
                            request.AuthorizationMessage, request.AuthorizedLoggedUserName);
                    }
                }
            }

            if (activeAccessRequests.Any(r => r.ResolvedAction == AccessRequestAction.ViewCredentials))
            {
                var request = activeAccessRequests.FirstOrDefault(r => r.ResolvedAction == AccessRequestAction.ViewCredentials);
                if (request != null)
                {
                    if (request.AuthorizationExpirationDate != null)
                    {
                        AddWarning(warnings, string.Format(UIResources.lblYouHaveTheRightToViewThisEntrysCredentialsUntilX, FormatManager.FormatDateTime(request.AuthorizationExpirationDate.Value.ToLocalTime())),
                            request.AuthorizationMessage, request.AuthorizedLoggedUserName);
                    }
                }
            }

            if (activeAccessRequests.Any(r => r.ResolvedAction == AccessRequestAction.PermissionSet))
            {
                var request = activeAccessRequests.FirstOrDefault(r => r.ResolvedAction == AccessRequestAction.PermissionSet);
                if (request != null)
                {
                    if (request.AuthorizationExpirationDate != null)
                    {
                        // The permission set warning is skipped when the set cannot be resolved
                        // from its ID, the data source settings and the request.
                        var permissionSet = PermissionSetManager.Get(request.AuthorizedPermissionSetID, engine.DataSourceSettings, request.PermissionSet);
                        if (permissionSet != null)
                        {
                            AddWarning(warnings, string.Format(UIResources.lblYouHaveTheXPermissionSetOnThisEntryUntilY, permissionSet, FormatManager.FormatDateTime(request.AuthorizationExpirationDate.Value.ToLocalTime())),
                                request.AuthorizationMessage, request.AuthorizedLoggedUserName);
                        }
                    }
                }
            }

            return warnings.ToArray();
        }

        /// <summary>
        /// Registers InsertRowPartial, which renders each OverviewRow in its first argument with
        /// the template matching the row's runtime type. Encoding is suppressed while the
        /// pre-rendered row HTML is written, then restored. A null or empty array, or a first
        /// argument that is not an OverviewRow array, writes nothing.
        /// </summary>
        private static void PrepareHandlebarHelpers(IHandlebars hbContext, Dictionary<string, HandlebarsTemplate<object, object>> templateList)
        {
            hbContext.RegisterHelper("InsertRowPartial", (writer, context, parameters) =>
            {
                    var rows = parameters.First() as OverviewRow[];
                    if (rows == null || rows.Length == 0)
                        return;

                    writer.SuppressEncoding = true;
                    foreach (var overviewRow in rows)
                    {
                        string row;
                        // Case order decides derived row types: the first matching type wins, and
                        // anything unmatched uses the plain Row template.
                        switch (overviewRow)
                        {
                            case OverviewRowHref href:
                                row = templateList["RowHref"](overviewRow, null);
                            break;
                            case OverviewRowKeyword keyword:
                                row = templateList["RowKeyword"](overviewRow, null);
                            break;
                            case OverviewRowPassword password:
                                row = templateList["RowPassword"](overviewRow, null);
                            break;
                            case OverviewTable table:
                                row = templateList["RowTable"](overviewRow, null);
                            break;
                            case OverviewRowSpace space:
                                row = templateList["RowSpace"](overviewRow, null);
                            break;
                            default:
                                row = templateList["Row"](overviewRow, null);
                            break;
                        }

                        writer.Write(row);
                    }
                    writer.SuppressEncoding = false;
                }
            );
        }

        /// <summary>
        /// Compiles the overview templates into the shared static context when the cache is null or
        /// empty, and registers the row helper with the finished dictionary. The CSS, font and
        /// script partials are registered on every call because they depend on the theme and on
        /// these parameters. A later export with other settings therefore overwrites them.
        /// </summary>
        private static void PrepareTemplates(HtmlExportParameters parameters)
        {
            if (registeredTemplates == null || registeredTemplates.IsEmpty())
            {
                handlebarOverviewContext = Handlebars.Create();
                registeredTemplates = new Dictionary<string, HandlebarsTemplate<object, object>>();

                // Top-level templates are compiled into the dictionary. The table, sub-connection
                // and warning partials are registered by name on the context so the main template
                // can include them.
                var resource = ReportManager.GetResourceContent("Daldevel.RemoteDesktopManager.Resources.Reports.EntryOverview.hbs");
                registeredTemplates.Add("Template", handlebarOverviewContext.Compile(resource));

                resource = ReportManager.GetResourceContent("Daldevel.RemoteDesktopManager.Resources.Reports.SealedEntry.hbs");
                registeredTemplates.Add("Sealed", handlebarOverviewContext.Compile(resource));

                resource = ReportManager.GetHandlebarPartialTemplateByName("OverviewTable");
                handlebarOverviewContext.RegisterTemplate("CustomFieldTable", resource);
                handlebarOverviewContext.Compile(resource);

                resource = ReportManager.GetHandlebarPartialTemplateByName("SubConnectionOverview");
                handlebarOverviewContext.RegisterTemplate("SubConnectionOverview", resource);
                handlebarOverviewContext.Compile(resource);

                resource = ReportManager.GetHandlebarPartialTemplateByName("OverviewWarning");
                handlebarOverviewContext.RegisterTemplate("OverviewWarning", resource);
                handlebarOverviewContext.Compile(resource);

                //Custom row type
                registeredTemplates.Add("Row", handlebarOverviewContext.Compile(ReportManager.GetHandlebarPartialTemplateByName("OverviewRow")));
                registeredTemplates.Add("RowHref", handlebarOverviewContext.Compile(ReportManager.GetHandlebarPartialTemplateByName("OverviewRowHref")));
                registeredTemplates.Add("RowKeyword", handlebarOverviewContext.Compile(ReportManager.GetHandlebarPartialTemplateByName("OverviewRowKeyword")));
                registeredTemplates.Add("RowPassword", handlebarOverviewContext.Compile(ReportManager.GetHandlebarPartialTemplateByName("OverviewRowPassword")));
                registeredTemplates.Add("RowSpace", handlebarOverviewContext.Compile(ReportManager.GetHandlebarPartialTemplateByName("OverviewSpace")));
                registeredTemplates.Add("RowTable", handlebarOverviewContext.Compile(ReportManager.GetHandlebarPartialTemplateByName("OverviewTable")));

                // The helper is added after all row templates exist, since it looks them up in
                // this dictionary at render time.
                PrepareHandlebarHelpers(handlebarOverviewContext, registeredTemplates);
            }

            // The overview always uses the same report GUID, which GetCssReportContent suffixes
            // with the theme.
            RegisterCssReport(parameters, "{66079BB7-D174-4E0A-895B-CC9025F52975}");
            handlebarOverviewContext.RegisterTemplate("script", GetJavascript(parameters));
        }

        /// <summary>
        /// Registers the cssText partial. When assets are embedded, it is an inline style element;
        /// otherwise it is HtmlAssetManager markup for an asset file named after the themed report
        /// ID, such as {guid}-light.css. The font partial follows the same embed setting.
        /// </summary>
        private static void RegisterCssReport(HtmlExportParameters parameters, string reportID)
        {
            var cssText = GetCssReportContent(ref reportID);
            string result;

            if (parameters.EmbedAsset)
            {
                result = $"<style type=\"text/css\">{cssText}</style>";
            }
            else
            {
                result = HtmlAssetManager.GetAssetHtmlCss($"{reportID}.css", false, cssText);
            }

            HtmlAssetManager.RegisterExternalCss(handlebarOverviewContext, "cssText", result);
            HtmlAssetManager.RegisterExternalFont(handlebarOverviewContext, "fontText", HtmlAssetManager.GetOpenSansCssFont(parameters.EmbedAsset));
        }
    }
}
