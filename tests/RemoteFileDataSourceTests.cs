/*
 * Runs each remote-file data source kind against a server on this machine through one helper. The
 * helper adds a source, saves entries, reloads the options and reads the entries from the new
 * instance, then adds a copy with a wrong password and returns what reading throws. Each test
 * starts its server in a using block, supplies the settings for its kind, and checks the exception
 * type or message. The helper restores and saves the original data source list in finally, so no
 * added source remains for the next test. DebianServer runs vsftpd or sshd as a child process and
 * waits until it accepts connections.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Amazon.S3;
using CloudDrives;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Servers;
using FluentFTP.Exceptions;
using Renci.SshNet.Common;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// The remote-file data sources (WebDAV, FTP, SFTP, S3, Dropbox, Google Drive) of the started
    /// program, each against its store on this machine: entries saved, read back by the source
    /// of the same settings as the options load it again, and a wrong password refused.
    /// </summary>
    [Collection("Program")]
    public class RemoteFileDataSourceTests
    {
        public RemoteFileDataSourceTests(ProgramFixture program)
        {
            // Fails at once if the shared program started without a client.
            Assert.NotNull(program.Application.Client);
        }

        /// <summary>
        /// Adds a source of the kind as a user does (its kind's defaults, then <paramref name="setUp"/>
        /// with the right password), saves three entries (two in a batch), reads them from the
        /// source the reloaded options give, and returns what reading with a wrong password throws.
        /// </summary>
        private static Exception SavedReadBackAndRefused<T>(Action<T, string> setUp, string password, Action<BaseConnectionDataSource, BaseConnectionDataSource> afterReadBack = null)
            where T : RemoteFileConnectionDataSource
        {
            // Kept so that finally can restore the list exactly as it was.
            var sources = OptionManager.OptionSensitive.DataSources;
            try
            {
                T Add(string secret)
                {
                    // Looks the type up by class name and applies the kind's defaults before
                    // setUp, so setUp only overrides the settings it assigns.
                    var dataSource = (T)Activator.CreateInstance(DataSourceTypeManager.FindType(typeof(T).Name));
                    DataSourceTypeManager.SetDefaultSettings(dataSource);
                    dataSource.Name = typeof(T).Name;
                    setUp(dataSource, secret);
                    // Appends through a new array and saves at once, so the source is on disk
                    // before LoadSensitiveOptions runs below.
                    OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Append(dataSource).ToArray();
                    OptionManager.SaveOptionsSensitive();
                    return dataSource;
                }

                var added = Add(password);
                Assert.True(added.IsReady);
                Assert.Empty(added.Engine.Connections);
                // Two entries are saved in one batch through the source and a third on its own
                // through ConnectionManager, so both write routes are covered.
                added.SaveConnections(new[] { new Connection { Name = "web", ConnectionType = ConnectionType.RDPConfigured }, new Connection { Name = "shell", ConnectionType = ConnectionType.SSHShell } });
                ConnectionManager.SaveConnection(added, new Connection { Name = "notes", ConnectionType = ConnectionType.RDPConfigured });

                // The reload rebuilds the sources, so the instance found by ID is a new one that
                // has to read its entries from the server.
                OptionManager.LoadSensitiveOptions();
                var reopened = DataSourceManager.FindDataSource(added.ID);
                Assert.NotSame(added, reopened);
                // The names are sorted, so the check does not depend on the order the store
                // returns.
                Assert.Equal(new[] { "notes", "shell", "web" }, reopened.Engine.Connections.Select(c => c.Name).OrderBy(n => n));
                afterReadBack?.Invoke(added, reopened);

                // IsReady still holds with the wrong password, so the failure only appears when
                // entries are read.
                var refused = Add("wrong");
                Assert.True(refused.IsReady);
                return Assert.ThrowsAny<Exception>(() => refused.Engine.Connections);
            }
            finally
            {
                OptionManager.OptionSensitive.DataSources = sources;
                OptionManager.SaveOptionsSensitive();
            }
        }

        [Fact]
        public void WebDavKeepsItsEntriesThroughTheHelperAndRereadsAChangedFile()
        {
            using var server = new WebDavServer { Credential = new NetworkCredential("dav", "secret") };
            var address = new Uri(server.Address);
            var error = SavedReadBackAndRefused<WebDavConnectionDataSource>(
                (dataSource, password) =>
                {
                    // Only the host and port come from the server address. The file path is set on
                    // its own.
                    dataSource.Filename = "/team.xml";
                    dataSource.WebDavConnection = new WebDavConnection { Host = address.Host, Port = address.Port, UserName = "dav", Password = password };
                },
                "secret",
                (added, reopened) =>
                {
                    // Reading again from the server still gives the three saved entries.
                    reopened.Engine.Refresh();
                    Assert.Equal(3, reopened.Engine.Connections.Length);

                    // The server dates its files to the second.
                    Thread.Sleep(1100);
                    // Saved through the first instance, so the reopened one can only see it by
                    // rereading the changed file.
                    ConnectionManager.SaveConnection(added, new Connection { Name = "later", ConnectionType = ConnectionType.SSHShell });
                    reopened.Engine.Refresh();
                    Assert.Contains(reopened.Engine.Connections, c => c.Name == "later");
                });
            Assert.Contains("AuthenticationFailed", error.Message);
        }

        [Fact]
        public void FtpKeepsItsEntriesOnTheServer()
        {
            using var server = DebianServer.Ftp();
            // Sets all six settings in one tuple assignment, with the file in the account's own
            // folder.
            var error = SavedReadBackAndRefused<FtpConnectionDataSource>(
                (dataSource, password) => (dataSource.Host, dataSource.Port, dataSource.UserName, dataSource.Password, dataSource.Directory, dataSource.FileName) = ("127.0.0.1", server.Port, DebianServer.Account, password, server.Folder, "team.xml"),
                DebianServer.Secret);
            Assert.IsType<FtpAuthenticationException>(error);
        }

        [Fact]
        public void SftpKeepsItsEntriesOnTheServer()
        {
            using var server = DebianServer.Ssh();
            var error = SavedReadBackAndRefused<SFTPConnectionDataSource>(
                (dataSource, password) => (dataSource.Host, dataSource.Port, dataSource.UserName, dataSource.Password, dataSource.Directory, dataSource.FileName) = ("127.0.0.1", server.Port, DebianServer.Account, password, server.Folder, "team.xml"),
                DebianServer.Secret);
            Assert.IsType<SshAuthenticationException>(error);
        }

        [Fact]
        public void S3KeepsItsEntriesInTheBucketAtTheServiceAddress()
        {
            using var server = new S3Server();
            // The account and the bucket must exist before the source is added.
            server.AddAccount("AKIDTEST", "s3-secret");
            server.AddBucket("vaults");
            var error = SavedReadBackAndRefused<S3ConnectionDataSource>(
                (dataSource, password) => (dataSource.Host, dataSource.Region, dataSource.BucketName, dataSource.AccessKey, dataSource.Password, dataSource.Directory, dataSource.FileName) = (server.Address, "us-east-1", "vaults", "AKIDTEST", password, "team", "vault.xml"),
                "s3-secret");
            Assert.Equal("SignatureDoesNotMatch", Assert.IsType<AmazonS3Exception>(error).ErrorCode);
        }

        [Fact]
        public void DropboxAndGoogleDriveKeepTheirEntriesInTheAccount()
        {
            foreach (var drive in new[] { CloudDrive.Dropbox, CloudDrive.GoogleDrive })
            {
                // Each drive gets its own temporary folder and the same account, so both kinds can
                // share one SetUp.
                drive.Folder = Directory.CreateTempSubdirectory(drive.Name).FullName;
                drive.AddAccount("someone@example.test", "drive-secret");
            }

            void SetUp(RemoteFileConnectionDataSource dataSource, string password) => (dataSource.UserName, dataSource.Password, dataSource.FileName) = ("someone@example.test", password, "team.xml");
            Assert.IsType<UnauthorizedAccessException>(SavedReadBackAndRefused<DropBoxConnectionDataSource>(SetUp, "drive-secret"));
            Assert.IsType<UnauthorizedAccessException>(SavedReadBackAndRefused<GoogleDriveConnectionDataSource>(SetUp, "drive-secret"));
        }

        /// <summary>
        /// Debian's vsftpd or sshd (.ci/run installs them), started for a test on 127.0.0.1 at a free
        /// port with a throwaway configuration, and the local account it signs in, with a folder of
        /// its own for the file.
        /// </summary>
        private sealed class DebianServer : IDisposable
        {
            /// <summary>
            /// Shared by both servers. The constructor creates this user if missing and sets the
            /// password on every start.
            /// </summary>
            public const string Account = "daldevelfiles";
            public const string Secret = "Files-4-tests";

            private readonly string settings = Directory.CreateTempSubdirectory("server").FullName;
            private readonly Process process;

            private DebianServer(Func<DebianServer, ProcessStartInfo> start)
            {
                // Creates the user only when id fails, then sets the password every time. useradd
                // and chpasswd need root.
                Run("/bin/sh", "-c", $"id {Account} >/dev/null 2>&1 || useradd -m -d /home/{Account} -s /bin/bash {Account}; echo {Account}:{Secret} | chpasswd");
                // A fresh subfolder per server, opened to all users (0x1FF is octal 777), so the
                // server's session for the account can write there.
                Folder = $"/home/{Account}/{Guid.NewGuid():N}";
                Directory.CreateDirectory(Folder);
                File.SetUnixFileMode(Folder, (UnixFileMode)0x1FF);

                // Binding to port 0 lets the OS choose a free port. That port is read, then
                // released for the server to use.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                var info = start(this);
                // Standard error is captured so that a failed start can report it.
                info.RedirectStandardError = true;
                process = Process.Start(info);
                // Tries to connect every 100 ms. A SocketException is retried while under 15
                // seconds and while the process is still running. Otherwise the start fails with
                // the server's error output.
                for (var watch = Stopwatch.StartNew(); ; Thread.Sleep(100))
                {
                    try
                    {
                        using var client = new TcpClient("127.0.0.1", Port);
                        return;
                    }
                    catch (SocketException) when (watch.Elapsed < TimeSpan.FromSeconds(15) && !process.HasExited)
                    {
                    }
                    catch (SocketException)
                    {
                        throw new InvalidOperationException(info.FileName + " did not start: " + (process.HasExited ? process.StandardError.ReadToEnd() : "no answer"));
                    }
                }
            }

            public int Port { get; }

            public string Folder { get; }

            public static DebianServer Ftp()
            {
                return new DebianServer(server =>
                {
                    // secure_chroot_dir points to this new, empty folder.
                    Directory.CreateDirectory(Path.Combine(server.settings, "empty"));
                    string config = Path.Combine(server.settings, "vsftpd.conf");
                    File.WriteAllLines(config, new[]
                    {
                        "listen=YES", "listen_address=127.0.0.1", "listen_port=" + server.Port, "background=NO", "anonymous_enable=NO",
                        "local_enable=YES", "write_enable=YES", "pam_service_name=vsftpd", "seccomp_sandbox=NO",
                        "secure_chroot_dir=" + Path.Combine(server.settings, "empty"),
                    });
                    return new ProcessStartInfo("/usr/sbin/vsftpd", config);
                });
            }

            public static DebianServer Ssh()
            {
                return new DebianServer(server =>
                {
                    string key = Path.Combine(server.settings, "host_key");
                    // A host key with an empty passphrase, made for this run only.
                    Run("ssh-keygen", "-q", "-t", "ed25519", "-N", string.Empty, "-f", key);
                    // sshd refuses to start without its privilege separation directory.
                    Directory.CreateDirectory("/run/sshd");
                    string config = Path.Combine(server.settings, "sshd_config");
                    File.WriteAllLines(config, new[]
                    {
                        "Port " + server.Port, "ListenAddress 127.0.0.1", "HostKey " + key, "PidFile " + Path.Combine(server.settings, "sshd.pid"),
                        "UsePAM no", "PasswordAuthentication yes", "Subsystem sftp internal-sftp",
                    });
                    // -D keeps sshd in the foreground, and -e sends its log to standard error,
                    // which a failed start reports.
                    return new ProcessStartInfo("/usr/sbin/sshd", new[] { "-D", "-e", "-f", config });
                });
            }

            public void Dispose()
            {
                // Kills the whole process tree and waits for it to exit, then removes the file
                // folder and the configuration folder.
                process.Kill(true);
                process.WaitForExit();
                Directory.Delete(Folder, true);
                Directory.Delete(settings, true);
            }

            private static void Run(string program, params string[] arguments)
            {
                using var run = Process.Start(new ProcessStartInfo(program, arguments) { RedirectStandardOutput = true, RedirectStandardError = true });
                // The error output is read for the failure message before waiting for exit.
                string error = run.StandardError.ReadToEnd();
                run.WaitForExit();
                Assert.True(run.ExitCode == 0, program + " failed: " + error);
            }
        }
    }
}
