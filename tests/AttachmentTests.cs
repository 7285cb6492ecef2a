/*
 * Each test works in a new SQLite data source and checks how attachments, handbook pictures and
 * handbook pages are stored, read, exported and imported. The constructor records the configured
 * data sources, the selected one and the last-used GUID, then adds a SQLite source in its own
 * folder and selects it; Dispose puts those three values back. Attach writes through whichever
 * data source is selected when it is called, so a test that switches sources changes where
 * attachments go. One test checks which attachment a stored document is read from; the other two
 * take attachments and handbook pages through an RDM export file and import it back into the local
 * source.
 */
using System.Text;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Xunit;

namespace Daldevel.Tests
{
    /// <summary>
    /// Being in the "Program" collection keeps these tests from running in parallel with other
    /// tests of the collection, which change the same global options and selected data source.
    /// </summary>
    [Collection("Program")]
    public class AttachmentTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so these three values are captured
        /// before the constructor adds and selects the test source.
        /// </summary>
        private readonly BaseConnectionDataSource[] sources = OptionManager.OptionSensitive.DataSources;
        private readonly BaseConnectionDataSource selected = ConnectionManager.DataSource;
        private readonly Guid last = OptionManager.Options.LastDataSourceGuid;
        /// <summary>
        /// The "N" GUID format gives a folder name with no dashes, unique to each test instance.
        /// The database and the export files of different tests therefore never share a path.
        /// </summary>
        private readonly string folder = Directory.CreateDirectory(Path.Combine(TestHost.Context.FilesDir.AbsolutePath, "att-" + Guid.NewGuid().ToString("N"))).FullName;
        private readonly SQLiteConnectionDataSource dataSource;

        /// <summary>Each test works in a new local SQLite source, selected as a user would.</summary>
        public AttachmentTests(ProgramFixture program)
        {
            Assert.NotNull(program.Application.Client);
            dataSource = new SQLiteConnectionDataSource { ID = Guid.NewGuid(), Name = "Attachments", FileName = Path.Combine(folder, "vault.db") };
            // Append builds a new array, so the captured array stays as it was and Dispose can put
            // it back unchanged.
            OptionManager.OptionSensitive.DataSources = sources.Append(dataSource).ToArray();
            // Selection must succeed here, because Attach and ConnectionManager.SaveConnection act
            // on the selected data source.
            Assert.NotNull(DataSourceManager.SelectDataSource(dataSource.ID));
        }

        public void Dispose()
        {
            OptionManager.OptionSensitive.DataSources = sources;
            ConnectionManager.DataSource = selected;
            OptionManager.Options.LastDataSourceGuid = last;
        }

        /// <summary>
        /// A null subType saves an ordinary attachment with an empty PrivateSubType. Any other
        /// value, including "", saves a private attachment with that subtype. For example,
        /// "handbook" gives a handbook picture, "" gives a private attachment with no subtype, and
        /// null gives a user file. The item is returned so a test can read its content back later.
        /// </summary>
        private static AttachmentItem Attach(Connection entry, string title, string subType, string content)
        {
            var item = new AttachmentItem { ConnectionID = entry.ID, Title = title, IsPrivate = subType != null, PrivateSubType = subType ?? string.Empty };
            ConnectionManager.DataSource.Attachment.SaveAttachment(item, Encoding.UTF8.GetBytes(content));
            return item;
        }

        [Fact]
        public void DocumentIsReadFromItsEmbeddedAttachmentNotFromAHandbookPicture()
        {
            var entry = new Connection { ConnectionType = ConnectionType.Document, Name = "stored doc" };
            entry.Document.DocumentDataMode = DocumentDataMode.StoredInPrivateCache;
            ConnectionManager.SaveConnection(null, entry);
            // With DocumentDataMode.StoredInPrivateCache, the bytes come from an attachment, so
            // export yields null while the entry has none.
            Assert.Null(DocumentTypeManager.ExportDocumentToBytes(entry));

            // Of the three attachments, only the private one with an empty subtype holds the
            // document. The export must skip the handbook picture and the user file.
            Attach(entry, "picture.png", "handbook", "not the document");
            Attach(entry, "user file.txt", null, "not the document either");
            var document = Attach(entry, "notes.txt", "", "the document");

            Assert.Equal("the document", Encoding.UTF8.GetString(DocumentTypeManager.ExportDocumentToBytes(entry)));
            // The file is written under folder/out with the attachment's title as its name, as the
            // next assertion reads it.
            Assert.True(DocumentTypeManager.ExportDocumentToDestination(entry, folder, "out"));
            Assert.Equal("the document", File.ReadAllText(Path.Combine(folder, "out", "notes.txt")));

            // In EmbeddedInConnection mode the entry is never saved. Its bytes and file name come
            // from Document.Data and Document.Filename.
            var embedded = new Connection { ConnectionType = ConnectionType.Document, Name = "embedded doc" };
            embedded.Document.DocumentDataMode = DocumentDataMode.EmbeddedInConnection;
            embedded.Document.Filename = "embedded.txt";
            embedded.Document.Data = Encoding.UTF8.GetBytes("embedded");
            Assert.True(DocumentTypeManager.ExportDocumentToDestination(embedded, folder, "embedded"));
            Assert.Equal("embedded", File.ReadAllText(Path.Combine(folder, "embedded", "embedded.txt")));

            ConnectionManager.DeleteConnection(null, entry);
            // Once the entry is deleted its attachment is gone too. The second argument chooses
            // between getting null and getting an exception for the missing content.
            Assert.Null(ConnectionManager.DataSource.Attachment.GetDocument(document, false));
            Assert.ThrowsAny<Exception>(() => ConnectionManager.DataSource.Attachment.GetDocument(document, true));
        }

        [Fact]
        public void RdmExportImportedBackKeepsAttachmentAndHandbookPage()
        {
            var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "with files", Host = "files.example" };
            ConnectionManager.SaveConnection(null, entry);
            Attach(entry, "runbook.txt", null, "steps");
            Attach(entry, "diagram.png", "handbook", "picture");
            // The entry now has one user attachment, one handbook picture and one handbook page,
            // which should all survive the round trip.
            HandbookManager.SaveHandbookPagesToConnection(new[] { new ConnectionHandbookPage { Title = "Start", Content = "# Start here" } }, entry);

            var file = Path.Combine(folder, "files.rdm");
            ImportExportManager.ExportToRDMFile(file, new[] { entry }, new ConnectionExportSettings { IncludeAttachments = true, IncludeDocumentation = true }, false);
            // Deleting before import makes the import create the entry anew. The two asserts show
            // that deleting an entry also removes its attachments and handbook pages.
            ConnectionManager.DeleteConnection(null, entry);
            Assert.Empty(ConnectionManager.DataSource.Attachment.GetAttachments(entry));
            Assert.Empty(ConnectionManager.DataSource.Handbook.GetHandbookPages(entry));

            Assert.NotNull(ImportExportManager.ImportFromRDMFile(null, file));
            // The imported entry is looked up by name among the engine's connections rather than
            // through the deleted entry's object.
            var imported = Assert.Single(EngineCurrencyManager.DataSourceEngine.Connections, c => c.Name == "with files");
            var storage = ConnectionManager.DataSource.Attachment;
            // GetAttachments returns only the user file and GetPrivateAttachments with Handbook
            // returns only the picture, so each call gets exactly one item.
            var attachment = Assert.Single(storage.GetAttachments(imported));
            Assert.Equal("steps", Encoding.UTF8.GetString(storage.GetDocument(attachment, true)));
            var picture = Assert.Single(storage.GetPrivateAttachments(imported, PrivateAttachmentType.Handbook));
            Assert.Equal("picture", Encoding.UTF8.GetString(storage.GetDocument(picture, true)));
            Assert.Equal("# Start here", Assert.Single(ConnectionManager.DataSource.Handbook.GetHandbookPages(imported)).Content);
        }

        [Fact]
        public void AServerVaultsAttachmentsAndHandbookGoIntoAnRdmExportReadInLocally()
        {
            // The server is disposed when the test method ends. Dispose of the class restores the
            // data source list that this test extends.
            using var server = new Daldevel.Servers.RdmsServer();
            server.AddUser("ann", "pw-1");
            var remote = new RDMSConnectionDataSource { ID = Guid.NewGuid(), Name = "Server", Host = server.Address, UserName = "ann", Password = "pw-1" };
            // This appends to the current list, which already holds the local SQLite source, so
            // the test can switch back to that source later.
            OptionManager.OptionSensitive.DataSources = OptionManager.OptionSensitive.DataSources.Append(remote).ToArray();
            Assert.NotNull(DataSourceManager.SelectDataSource(remote.ID));

            var entry = new Connection { ConnectionType = ConnectionType.RDPConfigured, Name = "served files", Host = "files.example" };
            ConnectionManager.SaveConnection(null, entry);
            Attach(entry, "runbook.txt", null, "steps");
            Attach(entry, "diagram.png", "handbook", "picture");
            var page = new ConnectionHandbookPage { Title = "Start", Content = "# Start" };
            HandbookManager.SaveHandbookPagesToConnection(new[] { page }, entry);
            // The page is saved twice with changed content. The assertion at the end shows that
            // the export carries the second content and not the first.
            page.Content = "# Start here";
            HandbookManager.SaveHandbookPagesToConnection(new[] { page }, entry);
            var file = Path.Combine(folder, "served.rdm");
            ImportExportManager.ExportToRDMFile(file, new[] { entry }, new ConnectionExportSettings { IncludeAttachments = true, IncludeDocumentation = true }, false);

            // The local source is selected again before the import so that the imported entry, its
            // files and its page land in the SQLite source.
            Assert.NotNull(DataSourceManager.SelectDataSource(dataSource.ID));
            Assert.NotNull(ImportExportManager.ImportFromRDMFile(null, file));
            var imported = Assert.Single(EngineCurrencyManager.DataSourceEngine.Connections, c => c.Name == "served files");
            var storage = ConnectionManager.DataSource.Attachment;
            Assert.Equal("steps", Encoding.UTF8.GetString(storage.GetDocument(Assert.Single(storage.GetAttachments(imported)), true)));
            Assert.Equal("picture", Encoding.UTF8.GetString(storage.GetDocument(Assert.Single(storage.GetPrivateAttachments(imported, PrivateAttachmentType.Handbook)), true)));
            Assert.Equal("# Start here", Assert.Single(ConnectionManager.DataSource.Handbook.GetHandbookPages(imported)).Content);
        }
    }
}
