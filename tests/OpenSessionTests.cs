using System.Net;
using System.Net.Sockets;
using Android.Content;
using Android.Webkit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.VPNOpeners;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// What goes with an opened entry: play lists, web sign-in, cookies, the session
    /// services, the close, and the wait for the port.
    /// </summary>
    [Collection("Program")]
    public class OpenSessionTests
    {
        public OpenSessionTests(ProgramFixture program)
        {
            TestHost.EnsureLocalDataSource();
        }

        private static Connection SavedEntry(string name)
        {
            var entry = ConnectionManager.CreateConnectionInstance(ConnectionType.RDPConfigured, false);
            entry.Name = name;
            entry.Host = "127.0.0.1";
            ConnectionManager.SaveConnection(null, entry);
            return entry;
        }

        [Fact]
        public void PlayListsAreClonedClosedSetToDefaultAndDeleted()
        {
            var entry = SavedEntry("Play");
            Guid current = ConnectionManager.DataSource.ID;
            var playList = new ConnectionPlayList("Morning/1", new List<ConnectionPlayListItem>
            {
                new ConnectionPlayListItem { ConnectionID = entry.ID, DataSourceID = Guid.NewGuid() },
            })
            { WaitTime = 3 };

            // A clone keeps the items' source unless it is reset to the current one.
            var clone = PlayListManager.ClonePlayList(playList, false);
            Assert.Equal(("Morning/1", 3), (clone.Name, clone.WaitTime));
            Assert.NotEqual(current, clone.List[0].DataSourceID);

            // Closing skips items of another data source, and closes those of this one.
            Assert.NotNull(ConnectionManager.OpenConnection(entry));
            PlayListManager.ClosePlayList(playList);
            Assert.True(OpenedConnectionManager.IsOpened(entry));
            Assert.Equal(current, PlayListManager.ClonePlayList(playList, true).List[0].DataSourceID);
            PlayListManager.ClosePlayList(playList);
            OpenedConnectionManager.UpdateOpenedConnections();
            Assert.False(OpenedConnectionManager.IsOpened(entry));

            string old = OptionManager.Options.DefaultPlayList;
            PlayListManager.SetPlayListToDefault(playList.Name);
            Assert.Equal(playList.Name, OptionManager.Options.DefaultPlayList);
            PlayListManager.SetPlayListToDefault(old);

            // A saved play list is found under its name, then deleted.
            string folder = Directory.CreateDirectory(Path.Combine(FileManager.CurrentDataSourceDirectory, "PlayLists")).FullName;
            SerializationManager.SaveObjectToFile(Path.Combine(folder, "Morning_1.xml"), playList);
            Assert.Equal(entry.ID, PlayListManager.GetPlayList(playList.Name).List[0].ConnectionID);
            PlayListManager.DeletePlayList(playList.Name);
            Assert.Null(PlayListManager.GetPlayList(playList.Name));
            Assert.False(File.Exists(Path.Combine(folder, "Morning_1.xml")));
        }

        [Fact]
        public void AWebEntrysSignInScriptHoldsItsExpandedEscapedValues()
        {
            var entry = ConnectionManager.CreateConnectionInstance(ConnectionType.WebBrowser, false);
            entry.Web.UserNameControlId = "user";
            entry.Web.PasswordControlId = "[PASSWORD]";
            entry.Web.SubmitControlId = "go";
            entry.Web.WebBrowserUserName = "o'$WINDOWS_USERNAME$";
            entry.Web.WebBrowserPassword = @"a\b";

            string script = WebBrowserManager.GetAutoLoginJavaScript(entry.Web, true, entry);
            Assert.Contains($"usernameSet = ProcessValueById(document, 'user', 'o\\'{Environment.UserName}', '')", script);
            Assert.Contains(@"passwordSet = ProcessPasswordByTagName(document, 'a\\b', '')", script);
            Assert.Contains("submitDone = ProcessSubmitById(document, 'go', '')", script);

            // Mobile ids replace the whole desktop set; without auto-submit nothing is clicked.
            entry.Web.MobileUserNameControlId = "m-user";
            script = WebBrowserManager.GetAutoLoginJavaScript(entry.Web, false, entry);
            Assert.Contains("ProcessValueById(document, 'm-user'", script);
            Assert.DoesNotContain("ProcessPasswordByTagName(document, 'a", script);
            Assert.DoesNotContain("ProcessSubmitById(document, 'go'", script);

            // Nothing to fill gives no script, even with a submit control.
            Assert.Null(WebBrowserManager.GetAutoLoginJavaScript(new WebConnection { SubmitControlId = "go" }, true, null));
        }

        [Fact]
        public void CookiesAreReadFromTheHostsCookieManager()
        {
            CookieManager.Instance.SetCookie("http://127.0.0.1/", "sid=abc; path=/");
            CookieManager.Instance.SetCookie("http://127.0.0.1/", "lang=fr; path=/");
            var cookies = ServiceContainer.Resolve<ICookiesService>().GetCookieContainer("http://127.0.0.1/app").GetCookies(new Uri("http://127.0.0.1/app"));
            Assert.Equal(2, cookies.Count);
            Assert.Equal("abc", cookies["sid"].Value);
            Assert.Equal(0, ServiceContainer.Resolve<ICookiesService>().GetCookieContainer("http://localhost/").Count);
        }

        [Fact]
        public void AnOpenedEntryIsServedThenClosedWithItsVpnAndLogged()
        {
            var gateway = SavedEntry("Gateway");
            gateway.Host = "gw.local";
            var entry = SavedEntry("Served");
            entry.VPN.Mode = VPNMode.Exclusive;
            entry.VPN.Application = VPNApplication.Custom;
            entry.VPN.VPNName = "office";
            int started = Context.StartedIntents.Count;

            Assert.NotNull(ConnectionManager.OpenConnection(entry));
            var connect = Context.StartedIntents.Skip(started).Single();
            Assert.Equal((IntentVPNOpener.ActionConnect, "office"), (connect.Action, connect.Extras.GetString(IntentVPNOpener.ExtraName)));

            Assert.True(Daldevel.RemoteDesktopManager.Kernel.EmbeddedViewService.HasOpenedConnections());
            Assert.True(ServiceContainer.Resolve<IEmbeddedViewService>().ConnectionCount >= 1);
            Assert.True(ServiceContainer.Resolve<IConnectionStatusUIService>().ProcessStatus(entry));
            var rdp = ServiceContainer.Resolve<IRDPService>();
            Assert.Equal("TERMSRV/127.0.0.1", rdp.BuildCredentialTarget(entry.Host));
            rdp.InjectGateway(entry, gateway.IDString);
            Assert.Equal(("gw.local", gateway.IDString), (entry.RDP.GatewayHostname, entry.RDP.GatewayCredentialConnectionID));
            Assert.Equal(new[] { "aes128-ctr", "aes256-ctr" }, ServiceContainer.Resolve<ITerminalService>().SshAlgorithmList("aes128-ctr, aes256-ctr", null, null, null).Ciphers);

            // An expired entry is refused, with a warning.
            int shown = global::Android.App.AlertDialog.Shown.Count;
            entry.MetaInformation.Expiration = DateTime.Now.AddDays(-1);
            Assert.False(ServiceContainer.Resolve<IConnectionStatusUIService>().ProcessStatus(entry));
            Assert.True(global::Android.App.AlertDialog.Shown.Count > shown);

            // On close the VPN app is asked to disconnect and the close is logged.
            OpenedConnectionManager.Close(entry.ID);
            OpenedConnectionManager.UpdateOpenedConnections();
            var disconnect = Context.StartedIntents.Last();
            Assert.Equal((IntentVPNOpener.ActionDisconnect, "office"), (disconnect.Action, disconnect.Extras.GetString(IntentVPNOpener.ExtraName)));
            var log = File.ReadAllLines(FileManager.ConnectionLogFileName);
            Assert.Contains(log, line => line.Contains("\tClosed\t") && line.Contains(entry.IDString));
            Assert.Contains(log, line => line.Contains("\tVPNClosed\t") && line.Contains(entry.IDString));
            Assert.False(ServiceContainer.Resolve<IEmbeddedViewService>().HasOpenedConnections() && OpenedConnectionManager.IsOpened(entry));

            // A VPN that doesn't open stops the open.
            entry.VPN.Application = VPNApplication.Inherited;
            Assert.Null(ConnectionManager.OpenConnection(entry));
        }

        [Fact]
        public void TheWakeUpWaitsForThePortWithItsRetries()
        {
            // A listener whose queue is full lets no probe in until it is drained: each probe then
            // waits its whole timeout.
            using var host = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            host.Bind(new IPEndPoint(IPAddress.Loopback, 0));
            host.Listen(0);
            int port = ((IPEndPoint)host.LocalEndPoint).Port;
            var fillers = new List<TcpClient>();
            while (fillers.Count < 8)
            {
                var filler = new TcpClient();
                if (!filler.ConnectAsync(IPAddress.Loopback, port).Wait(300))
                {
                    filler.Dispose();
                    break;
                }

                fillers.Add(filler);
            }

            var entry = SavedEntry("Wake");
            entry.HostPort = port;
            entry.MetaInformation.MAC = "01:23:45:67:89:AB";
            entry.WakeOnLANBroadcastIPAddress = "127.0.0.1";
            entry.WakeOnLANPort = 9;
            entry.Events.BeforeConnectionPowerOnMode = BeforeConnectionPowerOnMode.WakeOnLan;
            entry.Events.BeforeConnectionWOLPortScanTimeout = 300;
            entry.Events.BeforeConnectionWOLRetryCount = 0;

            var watch = System.Diagnostics.Stopwatch.StartNew();
            Assert.Null(ConnectionManager.OpenConnection(entry));
            Assert.InRange(watch.ElapsedMilliseconds, 250, 850);

            // With retries, the host that answers on the third probe lets the entry open.
            entry.Events.BeforeConnectionWOLRetryCount = 5;
            _ = Task.Delay(750).ContinueWith(_ =>
            {
                while (host.Poll(0, SelectMode.SelectRead))
                {
                    host.Accept().Dispose();
                }
            });
            watch.Restart();
            Assert.NotNull(ConnectionManager.OpenConnection(entry));
            Assert.InRange(watch.ElapsedMilliseconds, 550, 1400);
            fillers.ForEach(filler => filler.Dispose());
            ConnectionManager.CloseConnection(entry);
        }
    }
}
