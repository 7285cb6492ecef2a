/*
 * Checks that closing an entry opened on a server data source prompts for the comment that the
 * server's settings require, and that the close is logged on the server with that comment. Each
 * test instance starts its own RdmsServer with one user. Dispose restores the data source list,
 * the selected source and the last-used GUID, then disposes the server. The test queues dialog
 * answers before closing, and each prompt takes the next one.
 */
using Android.App;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Servers;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// Closing an entry opened on the server data source asks for the comment its
    /// server's settings require and logs the close with it on the server.
    /// </summary>
    [Collection("Program")]
    public class CloseCommentTests : IDisposable
    {
        /// <summary>
        /// The server is created per test instance in a field initializer and is disposed last in
        /// Dispose, after the options no longer point at it.
        /// </summary>
        private readonly RdmsServer server = new RdmsServer();
        private readonly BaseConnectionDataSource[] sources = OptionManager.OptionSensitive.DataSources;
        private readonly BaseConnectionDataSource selected = ConnectionManager.DataSource;
        private readonly Guid last = OptionManager.Options.LastDataSourceGuid;

        public CloseCommentTests(ProgramFixture program)
        {
            server.AddUser("alice", "s3cret");
        }

        public void Dispose()
        {
            OptionManager.OptionSensitive.DataSources = sources;
            ConnectionManager.DataSource = selected;
            OptionManager.Options.LastDataSourceGuid = last;
            server.Dispose();
        }

        [Fact]
        public void TheCloseCommentTheServerRequiresIsAskedAndLoggedOnTheServer()
        {
            var dataSource = new RDMSConnectionDataSource { ID = Guid.NewGuid(), Name = "Server", Host = server.Address, UserName = "alice", Password = "s3cret" };
            OptionManager.OptionSensitive.DataSources = sources.Append(dataSource).ToArray();
            Assert.NotNull(DataSourceManager.SelectDataSource(dataSource.ID));
            // Both flags are set, so a comment is asked for on close and an empty one is not
            // accepted.
            DataSourceManager.SaveDataSourceSettings(dataSource, new DataSourceSettings { ConnectionLogPromptCommentOnClose = true, ConnectionLogCommentRequiredOnClose = true });
            var entry = ConnectionManager.CreateConnectionInstance(ConnectionType.RDPConfigured, false);
            entry.Name = "commented";
            entry.Host = "127.0.0.1";
            ConnectionManager.SaveConnection(null, entry);

            Assert.NotNull(ConnectionManager.OpenConnection(entry));
            // Counting the dialogs already shown lets the assertion below look only at those
            // raised by this close.
            int shown = AlertDialog.Shown.Count;
            // The required comment is asked again while left empty.
            AlertDialog.Answers.Enqueue((UIResources.butOk, string.Empty));
            // The second, non-empty answer is the one that ends the prompting and becomes the
            // logged comment.
            AlertDialog.Answers.Enqueue((UIResources.butOk, "done with it"));
            OpenedConnectionManager.Close(entry.ID);
            OpenedConnectionManager.UpdateOpenedConnections();

            // Exactly two prompts are expected, one per queued answer. They are matched by a title
            // that starts with the entry name followed by " (".
            Assert.Equal(2, AlertDialog.Shown.Skip(shown).Count(d => d.Title.StartsWith("commented (")));
            // The log is read from the server through the data source's client, filtered to this
            // entry. The test expects exactly one "Closed" entry, carrying the second answer and
            // the signed-in user.
            var closed = dataSource.Client.GetLogEntries(new LogFilterEntity { ConnectionID = entry.ID }).Data.Single(l => l.Action == "Closed");
            Assert.Equal(("done with it", "alice"), (closed.Comment, closed.UserName));
        }
    }
}
