/*
 * Checks the program's start, its tick, the client stack and shutdown, and the certificate
 * handling behind HTTPS requests and the certificate service. A module initializer hooks the start
 * events before any test code runs, so the first test can see their order. Trust prompts are
 * answered by queueing on AlertDialog.Answers before the request that raises them and counted
 * through AlertDialog.Shown. Requests go to TlsServer instances on loopback, each holding a fresh
 * certificate from SelfSigned. TypesRegisteredBy reads the registration methods' IL to list the
 * types they register, and each is then checked against the service container.
 */
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Android.App;
using AndroidX.Fragment.App;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Droid;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils.Android;
using RemoteDesktopManager.Business.Shared.Managers;
using Xunit;
using App = Daldevel.RemoteDesktopManager.Application;

namespace Daldevel.Tests
{
    [Collection("Program")]
    public class LifeCycleTests
    {
        /// <summary>
        /// Static because the module initializer fills it before any instance exists; it keeps
        /// growing if the events fire again, so only its first two items are checked.
        /// </summary>
        private static readonly List<string> StartEvents = new List<string>();

        private readonly ProgramFixture program;

        public LifeCycleTests(ProgramFixture program)
        {
            this.program = program;
        }

        /// <summary>
        /// Runs before the fixture starts the program, so the start's own events are seen.
        /// </summary>
        [ModuleInitializer]
        internal static void WatchTheStart()
        {
            ServiceMediator.OnStarting += (s, e) => StartEvents.Add(nameof(ServiceMediator.OnStarting));
            ServiceMediator.OnStarted += (s, e) => StartEvents.Add(nameof(ServiceMediator.OnStarted));
        }

        [Fact]
        public void StartRegistersEveryServiceRunsTicksAndStacksClients()
        {
            // The counts are how many typeof operands each registration method holds, so adding or
            // removing a registration changes them.
            var mediator = TypesRegisteredBy(typeof(ServiceMediator), "RegisterDefaultServices");
            var initializer = TypesRegisteredBy(typeof(ServiceInitializer), nameof(ServiceInitializer.Initialize));
            Assert.Equal(10, mediator.Count);
            Assert.Equal(69, initializer.Count);
            // Every listed type resolves from the container to an instance assignable to that
            // type.
            Assert.All(mediator.Concat(initializer), type => Assert.IsAssignableFrom(type, ServiceContainer.GetService(type)));
            Assert.Equal(new[] { nameof(ServiceMediator.OnStarting), nameof(ServiceMediator.OnStarted) }, StartEvents.Take(2));

            // The lock guards the list in case Tick is raised on another thread; the spin waits up
            // to five seconds for three ticks.
            var ticks = new List<DateTime>();
            Action tick = () => { lock (ticks) ticks.Add(DateTime.UtcNow); };
            App.Tick += tick;
            SpinWait.SpinUntil(() => { lock (ticks) return ticks.Count >= 3; }, 5000);
            App.Tick -= tick;
            Assert.True(ticks.Count >= 3);
            // Timed between the second and third ticks rather than from subscribing, and must fall
            // within 700 to 1300 ms.
            Assert.InRange((ticks[2] - ticks[1]).TotalMilliseconds, 700, 1300);

            Assert.True(OptionManager.OptionsLoaded);
            // The option file lives in the fixture's data folder and exists on disk after start.
            Assert.Equal(program.DataFolder, Path.GetDirectoryName(FileManager.CurrentOptionFileName));
            Assert.True(File.Exists(FileManager.CurrentOptionFileName));
            Assert.True(LocalEncryptionManager.IsReady && OptionManager.OptionSensitive.IsLoaded);

            // Pushing a client makes it active; popping returns that same client, and the
            // application's own client becomes active again.
            var pushed = new AndroidClient();
            App.PushClient(pushed);
            Assert.Same(pushed, App.ActiveClient);
            Assert.Same(pushed, App.PopClient());
            Assert.Same(program.Application.Client, App.ActiveClient);
        }

        [Fact]
        public void ShutdownGoesOnOnlyWhenEveryHandlerAgreesAndARestartReadsTheSavedOptions()
        {
            // Kept because after a successful shutdown App.HasClient is false, so the client can
            // only be checked through this reference.
            var client = program.Application.Client;
            int asked = 0;
            bool agree = false;
            // The first handler adds 1 and the second 10. After the first Shutdown the total is 1:
            // the first handler refused and the second was never asked. After the second it is 12,
            // since both ran.
            App.ShutdownRequestHandler first = () => { asked++; return agree; };
            App.ShutdownRequestHandler second = () => { asked += 10; return true; };
            App.ShutdownRequested += first;
            App.ShutdownRequested += second;
            // 1234 is saved to the file and then 1 is set in memory only, so reading 1234 after
            // the restart proves the options came back from disk.
            OptionManager.Options.LongPressDelay = 1234;
            OptionManager.SaveOptions();
            OptionManager.Options.LongPressDelay = 1;
            try
            {
                App.Shutdown();
                Assert.Equal(1, asked);
                Assert.False(client.IsShutdown);
                Assert.Same(client, App.ActiveClient);

                agree = true;
                App.Shutdown();
                Assert.Equal(12, asked);
                Assert.True(client.IsShutdown);
                // An agreed shutdown shuts the client down and leaves no active client.
                Assert.False(App.HasClient);
            }
            finally
            {
                // The handlers are removed before OnCreate restarts the program, so they cannot
                // hold back later shutdowns.
                App.ShutdownRequested -= first;
                App.ShutdownRequested -= second;
                // Restarting through OnCreate gives the fixture a live client again for the tests
                // that follow.
                program.Application.OnCreate();
            }

            Assert.Equal(1234, OptionManager.Options.LongPressDelay);
            Assert.True(File.Exists(FileManager.CurrentOptionSensitiveFileName));
            Assert.Same(program.Application.Client, App.ActiveClient);
        }

        [Fact]
        public void AServerTrustedForGoodIsAskedForOnceAndKeptInTheSensitiveOptions()
        {
            var certificate = SelfSigned("for-good.test");
            using var server = new TlsServer(certificate);

            // Yes trusts the certificate for good; the prompt is titled with the certificate's
            // common name.
            AlertDialog.Answers.Enqueue((UIResources.lblYes, null));
            Assert.True(Get(server.Url));
            Assert.Equal("for-good.test", AlertDialog.Shown.Last().Title);
            // The second request to the same server raises no new prompt.
            int shown = AlertDialog.Shown.Count;
            Assert.True(Get(server.Url));
            Assert.Equal(shown, AlertDialog.Shown.Count);

            // Clearing and reloading proves the thumbprint was saved, keyed by the host the
            // request used (the loopback address) and not by the certificate's name.
            OptionManager.OptionSensitive.ApplicationKnownCertificatesWithHostname.Clear();
            OptionManager.LoadSensitiveOptions();
            Assert.Equal(certificate.Thumbprint, OptionManager.OptionSensitive.ApplicationKnownCertificatesWithHostname["127.0.0.1"]);
        }

        [Fact]
        public void NoTrustsAServerForThisRunAndAbortRefusesItForTenSeconds()
        {
            var forRun = SelfSigned("for-run.test");
            var refused = SelfSigned("refused.test");
            var legacy = SelfSigned("legacy.test");
            using var forRunServer = new TlsServer(forRun);
            using var refusedServer = new TlsServer(refused);
            using var legacyServer = new TlsServer(legacy);

            // Cancel refuses the request; a second request to the same server fails without a new
            // prompt, because the refusal holds for ten seconds.
            AlertDialog.Answers.Enqueue((UIResources.lblCancel, null));
            var aborted = DateTime.UtcNow;
            Assert.False(Get(refusedServer.Url));
            int shown = AlertDialog.Shown.Count;
            Assert.False(Get(refusedServer.Url));

            // No trusts the certificate only for this run: both requests pass after a single
            // prompt, and the thumbprint is not in the reloaded sensitive options.
            AlertDialog.Answers.Enqueue((UIResources.lblNo, null));
            Assert.True(Get(forRunServer.Url));
            Assert.True(Get(forRunServer.Url));
            Assert.Equal(shown + 1, AlertDialog.Shown.Count);
            OptionManager.LoadSensitiveOptions();
            Assert.DoesNotContain(forRun.Thumbprint, OptionManager.OptionSensitive.ApplicationKnownCertificatesWithHostname.Values);

            // A thumbprint in the host-less list is accepted without a prompt and removed from
            // that list.
            OptionManager.OptionSensitive.ApplicationKnownCertificates.Add(legacy.Thumbprint);
            Assert.True(Get(legacyServer.Url));
            Assert.Equal(shown + 1, AlertDialog.Shown.Count);
            Assert.DoesNotContain(legacy.Thumbprint, OptionManager.OptionSensitive.ApplicationKnownCertificates);

            // Waits until 10.5 seconds after the cancel, so the refusal has run out and the next
            // request prompts again.
            Thread.Sleep(aborted.AddSeconds(10.5) - DateTime.UtcNow);
            AlertDialog.Answers.Enqueue((UIResources.lblNo, null));
            Assert.True(Get(refusedServer.Url));
            Assert.Equal(shown + 2, AlertDialog.Shown.Count);
        }

        [Fact]
        public void AClientCertificateIsInstalledFoundExportedAndUninstalled()
        {
            var service = ServiceContainer.Resolve<ICertificateService>();
            var certificate = SelfSigned("client.test");
            string pfx = Path.Combine(program.DataFolder, "client.pfx");
            File.WriteAllBytes(pfx, certificate.Export(X509ContentType.Pfx, "secret"));

            // Without a queued answer the install fails; a wrong password fails too and leaves
            // nothing installed.
            Assert.False(service.InstallCertificate(pfx));
            AlertDialog.Answers.Enqueue((UIResources.butOk, "wrong"));
            Assert.False(service.InstallCertificate(pfx));
            Assert.Null(service.FindCertificate(certificate.Thumbprint));
            AlertDialog.Answers.Enqueue((UIResources.butOk, "secret"));
            // Installing the same file twice succeeds both times yet leaves a single copy among
            // the certificates.
            Assert.True(service.InstallCertificate(pfx));
            AlertDialog.Answers.Enqueue((UIResources.butOk, "secret"));
            Assert.True(service.InstallCertificate(pfx));
            Assert.Single(service.GetCertificates(), c => c.Thumbprint == certificate.Thumbprint);
            // The private-key check is given the thumbprint in lower case and still finds the
            // certificate.
            Assert.True(service.IsCertificateHasPrivateKey(certificate.Thumbprint.ToLowerInvariant()));

            string exported = Path.Combine(program.DataFolder, "exported.pfx");
            service.SaveToPfx(service.FindCertificate(certificate.Thumbprint), exported, string.Empty);
            // The exported file loads back with the same thumbprint.
            Assert.Equal(certificate.Thumbprint, X509CertificateLoader.LoadPkcs12FromFile(exported, null).Thumbprint);

            Assert.True(service.UninstallCertificate(certificate.Thumbprint));
            Assert.Null(service.FindCertificate(certificate.Thumbprint));
        }

        [Fact]
        public void AKnownHostIsTrustedOnlyWithItsPortAndKey()
        {
            var service = ServiceContainer.Resolve<ICertificateService>();
            var certificate = SelfSigned("host.test");
            string knownHosts = Path.Combine(program.DataFolder, "known_hosts");

            // The known-hosts file sits in the fixture's data folder, and the host starts out
            // untrusted.
            Assert.False(service.IsCertificateTrusted("host.test", "443", certificate, knownHosts));
            service.TrustCertificate("host.test", "443", certificate, knownHosts, false);
            // Trusting the same host twice leaves one line in the file, not a duplicate.
            service.TrustCertificate("host.test", "443", certificate, knownHosts, false);

            Assert.Single(File.ReadAllLines(knownHosts));
            Assert.True(service.IsCertificateTrusted("host.test", "443", certificate, knownHosts));
            // The same name with a different port, or with a new key, is not trusted.
            Assert.False(service.IsCertificateTrusted("host.test", "8443", certificate, knownHosts));
            Assert.False(service.IsCertificateTrusted("host.test", "443", SelfSigned("host.test"), knownHosts));
        }

        /// <summary>
        /// The types a registration method names: each typeof(X) compiles to ldtoken X (0xD0 and a
        /// type token) followed by the call (0x28) to Type.GetTypeFromHandle.
        /// </summary>
        private static List<Type> TypesRegisteredBy(Type owner, string method)
        {
            // Looks in both public and non-public static methods, since a registration method need
            // not be public.
            var info = owner.GetMethod(method, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            var il = info.GetMethodBody().GetILAsByteArray();
            var types = new List<Type>();
            // The bound keeps the byte at i + 5 inside the array; the four bytes between the two
            // opcodes are the little-endian type token that ResolveType takes.
            for (int i = 0; i + 5 < il.Length; i++)
            {
                if (il[i] == 0xD0 && il[i + 5] == 0x28)
                {
                    types.Add(info.Module.ResolveType(BitConverter.ToInt32(il, i + 1)));
                }
            }

            return types;
        }

        private static X509Certificate2 SelfSigned(string name)
        {
            // A 2048-bit RSA key, valid from a day before now to a day after; each call makes a
            // new key, so two certificates with the same name differ in thumbprint.
            var request = new CertificateRequest($"CN={name}", RSA.Create(2048), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        }

        /// <summary>
        /// A request made on a worker thread, as the program's own are.
        /// </summary>
        private static bool Get(string url) => Task.Run(() =>
        {
            // No proxy, no keep-alive and a ten-second timeout, so each call opens its own
            // connection and handshake.
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Proxy = null;
            request.KeepAlive = false;
            request.Timeout = 10000;
            try
            {
                using var response = request.GetResponse();
                return true;
            }
            catch (WebException)
            {
                // A refused certificate or a failed response comes back as a WebException and is
                // reported as false.
                return false;
            }
        }).Result;

        /// <summary>
        /// An HTTPS server on 127.0.0.1 with the given certificate, one request per connection.
        /// </summary>
        private sealed class TlsServer : IDisposable
        {
            /// <summary>
            /// Port 0 lets the system pick a free port, which Url reads back.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

            public TlsServer(X509Certificate2 certificate)
            {
                listener.Start();
                Task.Run(async () =>
                {
                    while (true)
                    {
                        // Both are disposed at the end of each pass of the loop, which closes the
                        // connection after one response.
                        using var client = await listener.AcceptTcpClientAsync();
                        using var ssl = new SslStream(client.GetStream());
                        try
                        {
                            // A client that refuses the certificate ends the handshake with an IO
                            // or authentication error, which is caught so the loop goes on to the
                            // next connection.
                            await ssl.AuthenticateAsServerAsync(certificate);
                            var reader = new StreamReader(ssl);
                            // Reads the request's header lines up to the blank line, then answers.
                            while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                            {
                            }

                            await ssl.WriteAsync("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok"u8.ToArray());
                        }
                        catch (Exception e) when (e is IOException || e is System.Security.Authentication.AuthenticationException)
                        {
                        }
                    }
                });
            }

            public string Url => $"https://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";

            /// <summary>
            /// Stopping the listener makes the pending accept throw, which ends the loop's task.
            /// </summary>
            public void Dispose() => listener.Stop();
        }
    }
}
