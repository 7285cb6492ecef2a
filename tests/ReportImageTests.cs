/*
 * Checks the program's HTML exports, diagnostic reports, report templates, inventory page, RTF
 * conversion and image services, all resolved from the started program's service container. The
 * constructor gives the data source service an XML vault in the fixture's data folder when it has
 * none. Entries builds three entries that the export and icon tests share: an RDP entry whose
 * name, description and custom fields carry markup and a hidden value, a contact and a group. The
 * favicon test runs a one-request HTTP server on a loopback port, so the fetch stays on the
 * machine.
 */
using System.Net;
using System.Net.Sockets;
using System.Security;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// Tests in the "Program" collection run one at a time and share one ProgramFixture, because
    /// they all use the same static ServiceContainer.
    /// </summary>
    [Collection("Program")]
    public class ReportImageTests
    {
        public ReportImageTests(ProgramFixture program)
        {
            var dataSources = ServiceContainer.Resolve<IDataSourceService>();
            // ??= keeps a data source that an earlier test already set and only adds the XML one
            // when there is none.
            dataSources.DataSource ??= new Daldevel.RemoteDesktopManager.Business.DataSources.XmlConnectionDataSource { FileName = Path.Combine(program.DataFolder, "reports.xml") };
        }

        /// <summary>
        /// Copies the text into a SecureString one character at a time, since
        /// HtmlExportParameters.Password takes that type; an empty string gives an empty
        /// SecureString.
        /// </summary>
        private static SecureString Secure(string text)
        {
            var secure = new SecureString();
            foreach (var c in text)
            {
                secure.AppendChar(c);
            }

            return secure;
        }

        private static List<Connection> Entries()
        {
            // The name and description hold <, > and &, so the export must escape each of them.
            var rdp = new Connection { Name = "Server <one>", ConnectionType = ConnectionType.RDPConfigured, Description = "a & b" };
            // Custom field 1 is hidden and its value is set through SafeCustomField1Value, so the
            // page must carry it encrypted and never in plain text; field 2 stays visible and is
            // expected to appear escaped.
            rdp.MetaInformation.CustomField1Hidden = true;
            rdp.MetaInformation.SafeCustomField1Value = "s3cret";
            rdp.MetaInformation.CustomField2Value = "<visible>";
            var contact = new Connection { Name = "Alice", ConnectionType = ConnectionType.ContactSection };
            var group = new Connection { Name = "Folder", ConnectionType = ConnectionType.Group };
            return new List<Connection> { rdp, contact, group };
        }

        [Fact]
        public void ExportGivesTheOverviewPageWithTheSecretsEncrypted()
        {
            var service = ServiceContainer.Resolve<IHtmlExportService>();
            // The password "pw" here is the key the test later uses to decrypt the hidden field.
            var html = service.Export(Entries(), "Export <1>", new HtmlExportParameters { Mode = HtmlExportMode.File, Password = Secure("pw"), EmbedAsset = true });

            Assert.Contains("<title>Export &lt;1&gt;</title>", html);
            Assert.Contains("Server &lt;one&gt;", html);
            Assert.Contains("Alice", html);
            Assert.Contains("&lt;visible&gt;", html);
            Assert.DoesNotContain("s3cret", html);
            // Takes the value of the first data-encrypted attribute; Entries has only one hidden
            // field, so this is the secret's cipher text. Decrypting it with the same password
            // must give back "s3cret", so the page uses the library's cipher format.
            var cipher = System.Text.RegularExpressions.Regex.Match(html, "data-encrypted=\"([^\"]+)\"").Groups[1].Value;
            Assert.Equal("s3cret", cipher.DecryptWithPasswordAsUtf8String("pw"));
            // The page decrypts in the browser through Web Crypto, the password prompt placeholder
            // must already be replaced with its text, and the stylesheet is inlined.
            Assert.Contains("crypto.subtle.decrypt", html);
            Assert.DoesNotContain("%PleaseEnterThePassword%", html);
            Assert.Contains("<style type=\"text/css\">", html);

            // An empty table is left out unless the caller asks to show that there is no data.
            Assert.Empty(service.GetRowTable(new[] { "Name" }, Array.Empty<string[]>()));
            // Passing true as the third argument gives the no-data label instead of an empty
            // string.
            Assert.Contains(Daldevel.RemoteDesktopManager.Properties.UIResources.lblNoDataToDisplay, service.GetRowTable(new[] { "Name" }, Array.Empty<string[]>(), true));
        }
        [Fact]
        public void GridClipboardReportsInventoryAndRtfGiveTheirPages()
        {
            // The cell value holds "<", so the grid page must escape it; its stylesheet is inlined
            // as well.
            var grid = HtmlExportManager.ExportDataGridView(new DataGridViewTemplateModel { Title = "Grid", Columns = new[] { "Name" }, Rows = new[] { new[] { "a<b" } } });
            Assert.Contains("<td class=\"data-section--value\">a&lt;b</td>", grid);
            Assert.Contains("<style type=\"text/css\">body", grid);

            var delay = new ClipboardDelayConfiguration("keepass.exe", "Vault") { Enabled = true };
            // The first argument is -5, yet the report is expected to show "(5)" with no sign.
            var clipboard = System.Text.Encoding.UTF8.GetString(HtmlExportManager.CreateClipboardDiagnosticReport(-5, ClipboardCopyMethod.Secure, CredentialCopyOptionMode.Default,
                new[] { new ClipboardRequesterInformation { Id = 9, Name = "Spy" } }, new[] { new ClipboardRequesterInformation { Id = 7, Name = "Notes" } }, new[] { new ClipboardBlacklistConfiguration { Description = "Rule" } }, new[] { delay }));
            Assert.Contains("(5)</td>", clipboard);
            Assert.Contains("<td>Notes</td>", clipboard);
            Assert.Contains("<td>9</td><td>Spy</td>", clipboard);
            // The blacklist rule must be listed exactly once.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(clipboard, "<td>Rule</td>"));
            Assert.Contains("<td>Vault</td>", clipboard);

            var reports = ServiceContainer.Resolve<IReportService>();
            // Each IReportService property whose name ends in "Template" names a resource; each
            // template is compiled with Handlebars and fed the same model, and since {{ }} escapes
            // HTML, "<bob>" must come out as &lt;bob&gt; in every one.
            foreach (var property in typeof(IReportService).GetProperties().Where(p => p.Name.EndsWith("Template")))
            {
                var template = reports.GetResourceContent((string)property.GetValue(reports));
                var page = global::HandlebarsDotNet.Handlebars.Compile(template)(new { Title = property.Name, Columns = new[] { "User" }, Rows = new[] { new[] { "<bob>" } } });
                Assert.Contains("<td class=\"data-section--value\">&lt;bob&gt;</td>", page);
            }

            var system = new InventorySystemInformation
            {
                System = new RemoteSystem { Name = "PC1", Manufacturer = "Acme", TotalPhysicalMemory = 2048 },
                OperatingSystem = new RemoteOperatingSystem { Caption = "Windows", FreePhysicalMemory = 8 },
                LogicalDrives = new[] { new RemoteLogicalDrive { Name = "C:", Size = 1024 }, new RemoteLogicalDrive { VolumeName = "Unnamed" } },
            };
            // The title carries markup, and the second drive has no Name, only a VolumeName.
            var inventory = InventoryManager.GetSystemInformationHtml(system, "Inventory <x>");
            // A report leaves the inventory as read, and an item without a name is still listed.
            Assert.Equal(8, system.OperatingSystem.FreePhysicalMemory);
            Assert.Contains("Unnamed", inventory);
            Assert.Contains("Inventory &lt;x&gt;", inventory);
            Assert.Contains("Acme", inventory);
            Assert.Contains("C:", inventory);
            Assert.Contains(".title2", inventory);

            var rtfService = ServiceContainer.Resolve<IRtfHelperService>();
            const string rtf = @"{\rtf1\ansi\ansicpg1252{\fonttbl{\f0 Arial;}}Caf\'e9 \b bold\b0  \ul u\ulnone\par \u8364?}";
            Assert.Equal("Café bold u\r\n€", rtfService.ToText(rtf));
            Assert.Equal("Café <b>bold</b> <u>u</u>\r\n€", rtfService.ToHtml(rtf));
            // Plain text that looks like markup is escaped in the HTML result.
            Assert.Equal("&lt;script&gt; &amp;", rtfService.ToHtml(@"{\rtf1 <script> &}"));
            // For an unclosed group, ToText gives back the input as it is, while ToHtml gives an
            // empty string.
            Assert.Equal("{\\rtf1 broken", rtfService.ToText("{\\rtf1 broken"));
            Assert.Equal(string.Empty, rtfService.ToHtml("{\\rtf1 broken"));

            Assert.False(string.IsNullOrEmpty(Daldevel.RemoteDesktopManager.Kernel.DiagnosticService.CreateDiagnosticReport()));
        }
        [Fact]
        public void EntriesGetTheirIconsAndCustomImagesAreKept()
        {
            var images = ServiceContainer.Resolve<IImageService>();
            // The default images are 32 pixels wide for large and 16 for small.
            Assert.Equal(32, images.GetDefaultLargeImage(ConnectionType.RDPConfigured, null).Width);
            Assert.Equal(16, images.GetDefaultSmallImage(ConnectionType.RDPConfigured, null).Width);
            Assert.False(string.IsNullOrEmpty(images.GetDefaultSvgName(ConnectionType.RDPConfigured, null, null)));
            var entries = Entries();
            // An entry with no Image bytes has no medium image; after a 200×200 image is set, the
            // medium image is scaled down to between 24 and 199 pixels wide.
            Assert.Null(ImageManager.GetMediumImage(entries[0]));
            entries[0].Image = new Daldevel.Drawing.Image(200, 200).ToByteArray();
            Assert.InRange(ImageManager.GetMediumImage(entries[0]).Width, 24, 199);

            // LoadConnectionImages fills LargeImageList, whose slot at GroupRootImageIndex must
            // hold the root SVG in the group palette.
            images.LoadConnectionImages();
            Assert.Equal(ImageResources.GetSvgLargeImage(SvgNames.Root, ImagePaletteType.Group).ImageName, images.LargeImageList.Images[ImageManager.GroupRootImageIndex].ImageName);
            var rdpIndex = images.GetImageIndex(entries[0]);
            Assert.InRange(rdpIndex, 0, images.LargeImageList.Images.Count - 1);
            // The index follows the connection type, not the entry: a bare RDP connection gets the
            // same index, a group gets a different one, and null gives -1.
            Assert.Equal(rdpIndex, images.GetImageIndex(new Connection { ConnectionType = ConnectionType.RDPConfigured }));
            Assert.NotEqual(rdpIndex, images.GetImageIndex(entries[2]));
            Assert.Equal(-1, images.GetImageIndex(null));

            var custom = new Connection { Name = "Logo", ImageName = "LogoRed" };
            // SaveImage adds the entry to CustomImageManager.Images by ID, and DeleteImage takes
            // it out again, so the shared list ends as it began.
            ServiceContainer.Resolve<ICustomImageService>().SaveImage(custom);
            Assert.Contains(CustomImageManager.Images, c => c.ID == custom.ID);
            CustomImageManager.DeleteImage(custom);
            Assert.DoesNotContain(CustomImageManager.Images, c => c.ID == custom.ID);
        }

        [Fact]
        public void TheTenPalettesNameTheirColours()
        {
            var definitions = CustomImageManager.Definitions;
            // There are ten palettes in this fixed order, and each one's ColorHex must match its
            // palette colour converted by ToHexColor.
            Assert.Equal(new[] { "Blue", "Forest", "Green", "Grey", "Orange", "Purple", "Red", "Royal", "Yellow", "Black" }, definitions.Select(d => d.Name));
            Assert.All(definitions, d => Assert.Equal(ImagePaletteManager.ToHexColor(ImagePaletteManager.GetPaletteColorAsColor(d.ImagePaletteType), false), d.ColorHex));
            // A colour name at the end of an image name sets the palette: "ServerRed" gives the
            // red palette and the SVG name "Server". With no colour suffix, "Server" gives
            // "000000" and an empty colour name, and null gives null.
            Assert.Equal(ImagePaletteType.PaletteRed, CustomImageManager.GetCustomImagePaletteType("ServerRed"));
            Assert.Equal("Server", CustomImageManager.GetCustomSvgName("ServerRed"));
            Assert.Equal("000000", CustomImageManager.GetCustomImageColorHex("Server"));
            Assert.Equal(string.Empty, CustomImageManager.ExtractColorName("Server"));
            Assert.Null(CustomImageManager.ExtractColorName(null));
            var sets = CustomImageManager.GetCustomLargesImages();
            // The number of sets is a multiple of the palette count, and "ServerRed" is a set with
            // both a large and a small image.
            Assert.Equal(0, sets.Length % definitions.Length);
            Assert.Contains(sets, set => set.ImageName == "ServerRed" && set.LargeImage != null && set.SmallImage != null);
            Assert.NotNull(CustomImageManager.LoadCustomLargeImage("ServerRed"));
        }

        [Fact]
        public void SvgsRenderThroughTheHostAndFaviconsAreFetched()
        {
            // The SVG declares 10×10, but the bitmap is drawn at the requested 48; markup that is
            // not SVG gives null.
            var bitmap = ImageHelper.SvgToBitmap(TestHost.Context.Resources, "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"10\" height=\"10\"/>", 48);
            Assert.Equal(48, bitmap.Width);
            Assert.Null(ImageHelper.SvgToBitmap(TestHost.Context.Resources, "<html/>", 48));

            var png = new Daldevel.Drawing.Image(16, 16).ToByteArray();
            // Port 0 lets the system pick a free port, which is then read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Accepts one connection, reads only the request line, sends back a 200 reply with the
            // PNG and a matching Content-Length, and returns that line for the assertion.
            var server = Task.Run(() =>
            {
                using var client = listener.AcceptTcpClient();
                using var stream = client.GetStream();
                var request = new StreamReader(stream).ReadLine();
                var header = System.Text.Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: image/png\r\nContent-Length: {png.Length}\r\nConnection: close\r\n\r\n");
                stream.Write(header);
                stream.Write(png);
                return request;
            });
            var fallback = new Daldevel.Drawing.Image(1, 1);
            // It is given a page URL, yet the assertion below shows that the request goes to
            // /favicon.ico at the host root.
            var favicon = ServiceContainer.Resolve<IImageService>().GetFavicon($"http://127.0.0.1:{port}/some/page", fallback);
            // The single request has already been served by now, so the listener can be stopped;
            // server.Result then waits for the task to finish.
            listener.Stop();
            Assert.StartsWith("GET /favicon.ico ", server.Result);
            // The fetched icon replaces the fallback and is 16 wide, like the PNG served.
            Assert.NotSame(fallback, favicon);
            Assert.Equal(16, favicon.Width);
            // A URL with no host to fetch from returns the very fallback instance.
            Assert.Same(fallback, ServiceContainer.Resolve<IImageService>().GetFavicon("about:blank", fallback));
        }
    }
}
