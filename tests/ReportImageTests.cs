using System.Net;
using System.Security;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests
{
    [Collection("Program")]
    public class ReportImageTests
    {
        public ReportImageTests(ProgramFixture program)
        {
            var dataSources = ServiceContainer.Resolve<IDataSourceService>();
            dataSources.DataSource ??= new Daldevel.RemoteDesktopManager.Business.DataSources.XmlConnectionDataSource { FileName = Path.Combine(program.DataFolder, "reports.xml") };
        }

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
            var rdp = new Connection { Name = "Server <one>", ConnectionType = ConnectionType.RDPConfigured, Description = "a & b" };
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
            var html = service.Export(Entries(), "Export <1>", new HtmlExportParameters { Mode = HtmlExportMode.File, Password = Secure("pw"), EmbedAsset = true });

            Assert.Contains("<title>Export &lt;1&gt;</title>", html);
            Assert.Contains("Server &lt;one&gt;", html);
            Assert.Contains("Alice", html);
            Assert.Contains("&lt;visible&gt;", html);
            Assert.DoesNotContain("s3cret", html);
            var cipher = System.Text.RegularExpressions.Regex.Match(html, "data-encrypted=\"([^\"]+)\"").Groups[1].Value;
            Assert.Equal("s3cret", cipher.DecryptWithPasswordAsUtf8String("pw"));
            Assert.Contains("crypto.subtle.decrypt", html);
            Assert.DoesNotContain("%PleaseEnterThePassword%", html);
            Assert.Contains("<style type=\"text/css\">", html);
        }
    }
}
