using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Android.App;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Services;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// The program stopped and started again over the same data folder. Each start is a new
    /// process's: the host example, the program and the host stand-in are loaded afresh in their
    /// own load context, where the step named runs.
    /// </summary>
    [Collection("Program")]
    public class RestartTests
    {
        [Fact]
        public void AProgramStartingLockedShowsItsLockScreenOnce()
        {
            string folder = Directory.CreateTempSubdirectory("daldevel-restart").FullName;
            Run(nameof(SetPassword), folder);

            Assert.Equal("1 prompt, locked False, kept", Run(nameof(StartTyping), folder, "Start-Pass1"));
            Assert.Equal("1 prompt, locked True, ", Run(nameof(StartTyping), folder, "wrong"));
        }

        [Fact]
        public void TheStartOpensTheLastVaultElseTheDefault()
        {
            string folder = Directory.CreateTempSubdirectory("daldevel-restart").FullName;
            Run(nameof(AddVaults), folder);

            Assert.Equal("Chosen: Kept", Run(nameof(StartThen), folder, "default First"));
            Assert.Equal("First: ", Run(nameof(StartThen), folder, "delete Chosen"));
            Assert.Equal("First: ", Run(nameof(StartThen), folder, string.Empty));
        }

        public static string SetPassword(string folder)
        {
            var (application, activity) = Program.Start(folder);
            OptionManager.OptionSensitive.OfflineSafePassword = "kept";
            ServiceContainer.Resolve<ILockService>().SaveApplicationLogon("Start-Pass1");
            OptionManager.SaveAllOptions();
            Program.Stop(application, activity);
            return null;
        }

        public static string StartTyping(string folder, string password)
        {
            AlertDialog.Answers.Enqueue((UIResources.butOk, password));
            var (application, activity) = Program.Start(folder);
            string result = $"{AlertDialog.Shown.Count} prompt, locked {ServiceContainer.Resolve<ILockService>().IsLocked}, {OptionManager.OptionSensitive.OfflineSafePassword}";
            Program.Stop(application, activity);
            return result;
        }

        public static string AddVaults(string folder)
        {
            var (application, activity) = Program.Start(folder);
            foreach (var name in new[] { "First", "Chosen" })
            {
                var dataSource = new XmlConnectionDataSource { ID = Guid.NewGuid(), Name = name, FileName = Path.Combine(folder, name + ".xml") };
                OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Append(dataSource).ToArray();
                DataSourceManager.SelectDataSource(dataSource.ID);
            }

            ConnectionManager.SaveConnection(null, new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "Kept" });
            OptionManager.SaveAllOptions();
            Program.Stop(application, activity);
            return null;
        }

        /// <summary>
        /// Starts, tells which vault is open with its entries, then as <paramref name="then"/> says
        /// sets one vault as the default (no longer reopening the last) or reopens the last again
        /// after choosing one and deleting it.
        /// </summary>
        public static string StartThen(string folder, string then)
        {
            var (application, activity) = Program.Start(folder);
            string result = $"{ConnectionManager.DataSource?.Name}: {string.Join(",", EngineCurrencyManager.DataSourceEngine?.Connections.Select(c => c.Name) ?? Array.Empty<string>())}";
            var named = DataSourceManager.DataSources.FirstOrDefault(d => then.EndsWith(" " + d.Name));
            if (then.StartsWith("default"))
            {
                OptionManager.Options.ReOpenLastDatasource = false;
                OptionManager.SetDataSourceToDefault(named.ID);
            }
            else if (named != null)
            {
                OptionManager.Options.ReOpenLastDatasource = true;
                DataSourceManager.SelectDataSource(named.ID);
                DataSourceManager.DeleteConnectionDataSource(named.IDString);
            }

            OptionManager.SaveAllOptions();
            Program.Stop(application, activity);
            return result;
        }

        /// <summary>
        /// Runs a step of this class in a load context of its own, as a new process would.
        /// </summary>
        private static string Run(string step, params object[] arguments)
        {
            var validation = System.Net.ServicePointManager.ServerCertificateValidationCallback;
            try
            {
                var type = new FreshContext().LoadFromAssemblyPath(typeof(RestartTests).Assembly.Location).GetType(typeof(RestartTests).FullName);
                return (string)type.GetMethod(step).Invoke(null, arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Throw(e.InnerException);
                throw;
            }
            finally
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = validation;
            }
        }

        /// <summary>
        /// Loads the program's assemblies and this one from the tests' folder afresh; the
        /// framework's and the test runner's are shared.
        /// </summary>
        private class FreshContext : AssemblyLoadContext
        {
            protected override Assembly Load(AssemblyName name)
            {
                string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
                return File.Exists(path) && !name.Name.StartsWith("xunit") ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
