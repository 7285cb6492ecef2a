using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Servers;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// The server jobs of the started program's RDMS data source against the stand-in server.
    /// </summary>
    [Collection("Program")]
    public class ServerJobTests : IDisposable
    {
        private readonly RdmsServer server = new RdmsServer();

        public ServerJobTests(ProgramFixture program)
        {
            server.AddUser("alice", "s3cret");
            server.AddUser("bob", "pa55");
        }

        public void Dispose()
        {
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Where(d => d is not RDMSConnectionDataSource).ToArray();
            server.Dispose();
        }

        private RDMSConnectionDataSource AddDataSource(string userName = "alice", string password = "s3cret")
        {
            var dataSource = new RDMSConnectionDataSource { ID = Guid.NewGuid(), Name = "Server", Host = server.Address, UserName = userName, Password = password };
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Append(dataSource).ToArray();
            var added = (RDMSConnectionDataSource)DataSourceManager.FindDataSource(dataSource.ID);
            Assert.True(added.IsReady);
            return added;
        }

        [Fact]
        public void J26_HistoryCheckOutLockStatesPartialAndGlobalEntries()
        {
            var alice = AddDataSource();
            var bob = AddDataSource("bob", "pa55").Client;
            var engine = EngineCurrencyManager.Engine(alice);
            var entry = new Connection { Name = "web", ConnectionType = ConnectionType.RDPConfigured };
            engine.SaveConnection(entry);
            entry.Name = "web2";
            engine.SaveConnection(entry);
            var client = alice.Client;
            var version = client.GetHistory(entry.ID).Data.Single();
            Assert.Equal(("web", "alice"), (version.Name, version.ModifiedUsername));
            Assert.Equal("web", client.GetConnectionFromHistory(entry.ID, version.ID).Data.Name);

            Assert.Equal(SaveResult.Success, client.CheckOut(entry.ID, "why", null).Result);
            Assert.Equal(("alice", "why"), (bob.GetCheckOut(entry.ID).Data.UserName, bob.GetCheckOut(entry.ID).Data.Comment));
            Assert.Equal(SaveResult.Error, bob.CheckOut(entry.ID, "me too", null).Result);
            Assert.Equal(SaveResult.Success, bob.LockEdit(entry.ID).Result);
            Assert.Equal(SaveResult.Error, client.LockEdit(entry.ID).Result);
            var state = client.GetAllConnectionStates(Guid.Empty).Data.Single();
            Assert.Equal((entry.ID, "alice", "bob"), (state.ConnectionID, state.CheckOutUserName, state.LockUserName));
            Assert.Equal(SaveResult.Error, bob.CheckIn(entry.ID).Result);
            Assert.Equal(SaveResult.Success, client.CheckIn(entry.ID).Result);
            Assert.Equal(SaveResult.Success, bob.ReleaseLockEdit(entry.ID).Result);
            Assert.Equal(SaveResult.NotFound, client.GetLockEdit(entry.ID).Result);
            Assert.Empty(client.GetAllConnectionStates(Guid.Empty).Data);

            var partialID = Guid.NewGuid();
            Assert.Equal(SaveResult.Success, client.SavePartialConnection(new { id = partialID, name = "part" }).Result);
            Assert.Equal("part", (string)((dynamic)bob.GetPartialConnection(partialID).Data).name);
            Assert.Equal(SaveResult.Success, client.DeletePartialConnection(partialID).Result);
            Assert.Equal(SaveResult.NotFound, client.GetPartialConnection(partialID).Result);

            var global = new ConnectionInfoEntity { ID = Guid.NewGuid(), Name = "shared" };
            Assert.Equal(SaveResult.Success, client.AddGlobalEntry(global).Result);
            Assert.Equal(SaveResult.Error, client.AddGlobalEntry(global).Result);
            global.Name = "shared2";
            Assert.Equal(SaveResult.Success, client.UpdateGlobalEntry(global).Result);
            Assert.Equal("shared2", (string)bob.GetConnection(global.ID).Data.name);
            Assert.Equal(SaveResult.Success, client.DeleteGlobalEntry(global).Result);
            Assert.Equal(SaveResult.NotFound, client.UpdateGlobalEntry(global).Result);
        }
    }
}
