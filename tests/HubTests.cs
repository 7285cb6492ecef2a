/*
 * Checks the hub data source and the mappings between the program's vault and entry kinds and the
 * hub's. The first test saves entries through the engine of a selected HubConnectionDataSource,
 * then reads them back with a separate HubClient to see the metadata the hub stored. It then reads
 * through the engine after logoff and deletes one entry. The other two tests call the extension
 * methods that convert vault types both ways, entry kinds to hub entry types, and PAM schedules to
 * a rotation TimeSpan. Pam builds the periodic PAM entry these tests share.
 */
using System.Runtime.CompilerServices;
using Daldevel.Hub.Clients;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Server.Managers.Pam.Enums;
using Xunit;
using HubVault = Daldevel.Hub.Clients.VaultType;
using RdmVault = Daldevel.RemoteDesktopManager.VaultType;
using RdmConnectionType = Daldevel.RemoteDesktopManager.ConnectionType;
using Unit = Daldevel.RemoteDesktopManager.PamResetPasswordFrequencyUnit;

namespace Daldevel.Tests
{
    /// <summary>
    /// In the program collection because the first test changes the option data sources and the
    /// current data source.
    /// </summary>
    [Collection("Program")]
    public class HubTests
    {
        public HubTests(ProgramFixture program)
        {
        }

        [Fact]
        public void HubDataSourceSavesReadsAndDeletesEntriesThroughTheHub()
        {
            // No VaultID is given here; it is read back after selection to find the vault the
            // entries went to.
            var dataSource = new HubConnectionDataSource { Name = "Hub", Host = "hub.test", UserName = "me" };
            var previous = ConnectionManager.DataSource;
            // Appended to whatever list is current; the finally block removes this source by
            // reference and restores the previous current data source.
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Append(dataSource).ToArray();
            try
            {
                var engine = DataSourceManager.SelectDataSource(dataSource.ID);
                // A PAM entry rotating every 12 hours beside a plain desktop entry, so both kinds
                // of metadata can be compared.
                var account = Pam(12, Unit.Hours);
                account.PAM.LastHeartbeatDateTime = new DateTime(2026, 1, 2, 3, 4, 5);
                account.PAM.LastHeartbeatSuccessful = true;
                var desktop = new Connection { Name = "desk", ConnectionType = RdmConnectionType.NetworkRemoteDesktop };
                engine.SaveConnection(account);
                engine.SaveConnection(desktop);

                // A new hub source ends up in the default vault, which maps to the hub's built-in
                // vault.
                Assert.Equal(RdmVault.Default, dataSource.VaultType);
                // A separate client reads what the hub stored, apart from the engine.
                var entries = new HubClient("https://hub.test:443", "me").GetEntries(Guid.Parse(dataSource.VaultID));
                var pam = entries.Single(e => e.Id == account.ID).Metadata;
                // The schedule arrives as a TimeSpan: frequency 12 with unit Hours becomes
                // TimeSpan.FromHours(12).
                Assert.Equal((EntryType.PAM, "root", true, TimeSpan.FromHours(12)), (pam.Type, pam.Name, pam.PAM.LastHeartbeatSuccessful, pam.PAM.PasswordRotationSchedule));
                Assert.Equal(new DateTime(2026, 1, 2, 3, 4, 5), pam.PAM.LastHeartbeatDateTime);
                Assert.Equal(EntryType.RemoteDesktopProtocol, entries.Single(e => e.Id == desktop.ID).Metadata.Type);

                // After logoff the engine must return a new object built from the hub, not the
                // instance saved above.
                dataSource.Logoff(false, false);
                var read = engine.FindConnection(account.ID);
                Assert.NotSame(account, read);
                Assert.Equal(("root", 12, Unit.Hours, ResetPasswordScheduleMode.ResetPasswordPeriodically), (read.Name, read.PAM.ScheduleFrequency, read.PAM.ScheduleFrequencyUnit, read.PAM.ResetPasswordScheduleMode));
                // The hub entry id is the entry's own id written as a string.
                Assert.Equal(account.ID.ToString(), read.Hub.EntryID);

                // After deleting and refreshing, only the PAM entry is left.
                engine.DeleteConnection(desktop);
                engine.Refresh();
                Assert.Equal(new[] { account.ID }, engine.Connections.Select(c => c.ID));
            }
            finally
            {
                OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Where(d => d != dataSource).ToArray();
                ConnectionManager.DataSource = previous;
            }
        }

        [Fact]
        public void VaultTypesMapBothWaysAndOnlySharedKindsAreShared()
        {
            // Default and BuiltIn pair both ways, but hub Local converts to a program vault that
            // maps back to SharedCommon, so that round trip does not return Local.
            Assert.Equal(HubVault.BuiltIn, RdmVault.Default.ToHubVaultType());
            Assert.Equal(HubVault.SharedCommon, RdmVault.SharedCommon.ToHubVaultType());
            Assert.Equal(HubVault.SharedTeam, RdmVault.SharedTeam.ToHubVaultType());
            Assert.Equal(RdmVault.Default, HubVault.BuiltIn.ToRDMVaultType());
            Assert.Equal(RdmVault.SharedTeam, HubVault.SharedTeam.ToRDMVaultType());
            Assert.Equal(HubVault.SharedCommon, HubVault.Local.ToRDMVaultType().ToHubVaultType());
            // Program Local and an undefined hub value have no counterpart and throw
            // ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => RdmVault.Local.ToHubVaultType());
            Assert.Throws<ArgumentOutOfRangeException>(() => ((HubVault)99).ToRDMVaultType());
            // Of all hub vault values, exactly the two shared kinds report IsShared.
            Assert.Equal(new[] { HubVault.SharedCommon, HubVault.SharedTeam }, Enum.GetValues<HubVault>().Where(v => v.IsShared()));
        }

        [Fact]
        public void EntryKindsMapToHubTypesAndOnlyPeriodicPamEntriesCarryASchedule()
        {
            // A kind with no hub type, such as VNC, maps to Unknown instead of throwing.
            Assert.Equal(EntryType.FileTransferProtocol, RdmConnectionType.FileTransferClient.ToEntryType());
            Assert.Equal(EntryType.WebBrowser, RdmConnectionType.WebBrowser.ToEntryType());
            Assert.Equal(EntryType.Shell, RdmConnectionType.SSHShell.ToEntryType());
            Assert.Equal(EntryType.Unknown, RdmConnectionType.VNC.ToEntryType());

            // A non-PAM entry gets no PAM metadata at all.
            Assert.Null(new Connection { ConnectionType = RdmConnectionType.SSHShell }.ToPAMEntryMetada());
            var manual = Pam(3, Unit.Days);
            // A PAM entry that never resets still has metadata, but no schedule, whatever its
            // frequency.
            manual.PAM.ResetPasswordScheduleMode = ResetPasswordScheduleMode.Never;
            Assert.Null(manual.ToPAMEntryMetada().PasswordRotationSchedule);
            // The unit picks the TimeSpan: 3 with Days gives three days, 45 with Minutes gives 45
            // minutes.
            Assert.Equal(TimeSpan.FromDays(3), Pam(3, Unit.Days).ToPAMEntryMetada().PasswordRotationSchedule);
            Assert.Equal(TimeSpan.FromMinutes(45), Pam(45, Unit.Minutes).ToPAMEntryMetada().PasswordRotationSchedule);
            // An undefined unit falls through the switch expression, which throws
            // SwitchExpressionException.
            Assert.Throws<SwitchExpressionException>(() => Pam(1, (Unit)9).ToPAMEntryMetada());
        }

        /// <summary>
        /// Always named root and set to reset periodically; a caller that needs another mode
        /// changes it afterwards.
        /// </summary>
        private static Connection Pam(int frequency, Unit unit)
        {
            var connection = new Connection { Name = "root", ConnectionType = RdmConnectionType.Pam };
            connection.PAM.ResetPasswordScheduleMode = ResetPasswordScheduleMode.ResetPasswordPeriodically;
            connection.PAM.ScheduleFrequency = frequency;
            connection.PAM.ScheduleFrequencyUnit = unit;
            return connection;
        }
    }
}
