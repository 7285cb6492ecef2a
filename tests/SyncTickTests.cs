/*
 * Checks the automatic EC2 synchronisation driven by the program's tick. After
 * SyncTypeManager.Reset, an automatic synchroniser brings in its instances about thirty seconds
 * later. With the refresh timer at zero, a change shows up within seconds only once the forced
 * refresh option is on. Ec2Synchronizer sets the account data and saves a silent, automatic EC2
 * sync entry, Owned finds the entries it created by CreationSource, and Remove deletes them with
 * synchronisation disabled.
 */
using System.Diagnostics;
using Daldevel.Cloud;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// The program's one-second tick, as the start hands it on: the automatic synchronisation after
    /// a reset, and the forced refresh. The synchronisers here use their own stand-in account.
    /// </summary>
    [Collection("Program")]
    public class SyncTickTests
    {
        public SyncTickTests(ProgramFixture program)
        {
            // Runs before every test, since xUnit builds the class once per test.
            TestHost.EnsureLocalDataSource();
        }

        [Fact]
        public void AutomaticSyncBringsTheAccountInAboutThirtyOneSecondsAfterAReset()
        {
            // Reset comes before the watch starts. The entries must not appear within 5 seconds,
            // must appear within 40, and the elapsed time must fall between 29 and 40 seconds.
            SyncTypeManager.Reset();
            var watch = Stopwatch.StartNew();
            var synchronizer = Ec2Synchronizer(new EC2Instance { InstanceId = "i-29", Name = "tick-auto", PublicDnsName = "auto.example" });
            try
            {
                Assert.False(SpinWait.SpinUntil(() => Owned(synchronizer).Length > 0, 5000));
                Assert.True(SpinWait.SpinUntil(() => Owned(synchronizer).Length > 0, TimeSpan.FromSeconds(40)));
                Assert.InRange(watch.Elapsed.TotalSeconds, 29, 40);
                Assert.Equal("tick-auto", Owned(synchronizer).Single().Name);
            }
            finally
            {
                Remove(synchronizer);
            }
        }

        [Fact]
        public void ForcedRefreshBringsAChangeInWithinSecondsOnlyWhileOn()
        {
            // Both options are kept here and put back in finally, because the test changes them.
            var (force, minutes) = (OptionManager.Options.SynchronizerForceAutomaticRefresh, OptionManager.Options.SynchronizerAutomaticRefreshTimer);
            SyncTypeManager.Reset();
            var synchronizer = Ec2Synchronizer();
            try
            {
                // With the timer at 0 and the account's instance list replaced, nothing may appear
                // within 3 seconds while the forced refresh is off.
                OptionManager.Options.SynchronizerAutomaticRefreshTimer = 0;
                EC2HostListService.SetAccount("AKIA29", "secret", "eu-west-1", new EC2Instance { InstanceId = "i-30", Name = "tick-forced", PublicDnsName = "forced.example" });
                Assert.False(SpinWait.SpinUntil(() => Owned(synchronizer).Length > 0, 3000));

                // Turning the forced refresh on must bring the new instance in within 3 seconds.
                OptionManager.Options.SynchronizerForceAutomaticRefresh = true;
                Assert.True(SpinWait.SpinUntil(() => Owned(synchronizer).Length > 0, 3000));
                Assert.Equal("tick-forced", Owned(synchronizer).Single().Name);
            }
            finally
            {
                (OptionManager.Options.SynchronizerForceAutomaticRefresh, OptionManager.Options.SynchronizerAutomaticRefreshTimer) = (force, minutes);
                Remove(synchronizer);
            }
        }

        /// <summary>
        /// The EC2 account and its instances are set before the entry is saved, so the first pass
        /// already sees them. The account ID, secret and region match the entry's HostUserName,
        /// HostPassword and Host.
        /// </summary>
        private static Connection Ec2Synchronizer(params EC2Instance[] instances)
        {
            EC2HostListService.SetAccount("AKIA29", "secret", "eu-west-1", instances);
            var synchronizer = new Connection { ConnectionType = ConnectionType.Sync, Name = "Tick EC2", Group = "Tick", Host = "eu-west-1", HostUserName = "AKIA29" };
            synchronizer.HostPassword = "secret";
            synchronizer.Sync.SyncType = SyncConnectionType.EC2;
            synchronizer.Sync.IsSilent = true;
            synchronizer.Sync.AutomaticSync = true;
            ConnectionManager.SaveConnection(null, synchronizer);
            return synchronizer;
        }

        private static Connection[] Owned(Connection synchronizer)
        {
            // Entries a synchroniser created carry its ID as their CreationSource.
            return EngineCurrencyManager.DataSourceEngine.Connections.Where(c => c.CreationSource == synchronizer.ID.ToString()).ToArray();
        }

        /// <summary>
        /// Deletes the synchroniser and its entries once no pass is writing the data source.
        /// </summary>
        private static void Remove(Connection synchronizer)
        {
            // Synchronisation is disabled and the test waits for Running to turn false, so no pass
            // writes while the entries are deleted. Disabled is set back in finally even if the
            // wait fails.
            SyncTypeManager.Disabled = true;
            try
            {
                Assert.True(SpinWait.SpinUntil(() => !SyncTypeManager.Running, 5000));
                ConnectionManager.DeleteConnection(null, synchronizer);
                // Owned is still read after the synchroniser itself is deleted, matching its
                // entries by its ID.
                foreach (var entry in Owned(synchronizer))
                {
                    ConnectionManager.DeleteConnection(null, entry);
                }
            }
            finally
            {
                SyncTypeManager.Disabled = false;
            }
        }
    }
}
