/*
 * Every read and write goes through Run, which hands a command either to the open batch
 * transaction or to a fresh connection and transaction of its own, so callers never open
 * connections themselves. OnBatchBegun and OnBatchEnded bracket a batch by setting and clearing
 * batchConnection and batchTransaction, and Run checks those fields to pick its path. The schema
 * is brought up to date before any transaction starts: once per batch, or once per command outside
 * one. The nested attachment and handbook stores reuse their owner's Run, and rows are matched on
 * the text of Guid.ToString(), so every ID written and searched is formatted the same way.
 */
using System.Data.Common;
using System.Xml.Serialization;

using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Keeps the entries in a database reached through ADO.NET: one table per collection, one row
    /// per entry (its ID and its XML), and the entries' attachments and handbook pages in tables
    /// keyed by the entry's ID. A batch runs in one transaction, and so does a single command
    /// outside a batch. Each kind opens its own connection and creates its own tables.
    /// </summary>
    [Serializable]
    public abstract class DatabaseConnectionDataSource : BaseConnectionDataSource
    {
        /// <summary>
        /// Built once and shared by every instance; it turns a whole entry into the Data column's
        /// XML and back.
        /// </summary>
        private static readonly XmlSerializer connectionSerializer = new XmlSerializer(typeof(Connection));

        /// <summary>
        /// Both are non-null only between OnBatchBegun and OnBatchEnded; Run takes their presence
        /// as the sign that a batch is open.
        /// </summary>
        private DbConnection batchConnection;
        private DbTransaction batchTransaction;
        /// <summary>
        /// Created on first use by the properties below, one per source instance.
        /// </summary>
        private DataSourceUpgrader upgrader;
        private DataSourceAttachment attachment;
        private DataSourceHandbook handbook;

        [XmlIgnore]
        public override bool IsAutomaticDatabaseUpgradeSupported => true;

        /// <summary>
        /// actions[0] and actions[1] are both CreateTables, so the target version is 2. A new
        /// database (version 0) runs CreateTables(1) then CreateTables(2), one at version 1 runs
        /// only CreateTables(2), and one at 2 or above runs nothing.
        /// </summary>
        [XmlIgnore]
        public override DataSourceUpgrader Upgrader => upgrader ??= new DataSourceUpgrader(ReadSchemaVersion, CreateTables, CreateTables);

        [XmlIgnore]
        public override DataSourceAttachment Attachment => attachment ??= new DatabaseAttachment(this);

        [XmlIgnore]
        public override DataSourceHandbook Handbook => handbook ??= new DatabaseHandbook(this);

        protected internal override Connection[] ReadAll(string collection)
        {
            return Run(command =>
            {
                // Table narrows the name to one of two fixed tables, so no text from the caller is
                // spliced into the SQL.
                command.CommandText = "SELECT Data FROM " + Table(collection);
                var result = new List<Connection>();
                using var reader = command.ExecuteReader();
                while (reader.Read())
                {
                    using var text = new StringReader(reader.GetString(0));
                    result.Add((Connection)connectionSerializer.Deserialize(text));
                }

                return result.ToArray();
            });
        }

        /// <summary>
        /// The XML is produced before Run, so a serialization error surfaces before any connection
        /// is opened.
        /// </summary>
        protected internal override void Write(string collection, Connection connection)
        {
            using var writer = new StringWriter();
            connectionSerializer.Serialize(writer, connection);

            Run(command =>
            {
                // Delete-then-insert replaces any earlier row with the same ID, leaving one row
                // per entry. Both statements share one transaction, so if the insert fails nothing
                // is committed.
                command.CommandText = "DELETE FROM " + Table(collection) + " WHERE ID = @id; INSERT INTO " + Table(collection) + " (ID, Data) VALUES (@id, @data)";
                AddParameter(command, "@id", connection.ID.ToString());
                AddParameter(command, "@data", writer.ToString());
                return command.ExecuteNonQuery();
            });
        }

        protected internal override void Remove(string collection, Guid id)
        {
            Run(command =>
            {
                command.CommandText = "DELETE FROM " + Table(collection) + " WHERE ID = @id";
                // Table maps every name other than Images to Connections, so this cascade also
                // runs for an unrecognised collection name, while removing an image deletes
                // nothing else.
                if (Table(collection) == DataSourceCollections.Connections)
                {
                    // The entry's attachments and handbook pages go with it.
                    command.CommandText += "; DELETE FROM Attachments WHERE ConnectionID = @id; DELETE FROM HandbookPages WHERE ConnectionID = @id";
                }

                // IDs are stored as Guid.ToString() text, the same form Write stores.
                AddParameter(command, "@id", id.ToString());
                return command.ExecuteNonQuery();
            });
        }

        protected override void OnBatchBegun()
        {
            // The upgrade runs while batchConnection is still null, so its work is not part of the
            // batch's transaction.
            EnsureSchema();
            batchConnection = Open();
            batchTransaction = batchConnection.BeginTransaction();
        }

        protected override void OnBatchEnded()
        {
            // If Commit throws, the finally block still disposes both objects and clears the
            // fields. The error then reaches the caller, and the next Run goes back to its own
            // transactions.
            try
            {
                batchTransaction?.Commit();
            }
            finally
            {
                batchTransaction?.Dispose();
                batchConnection?.Dispose();
                batchTransaction = null;
                batchConnection = null;
            }
        }

        /// <summary>An open connection to the database; throws when the source is not ready.</summary>
        protected abstract DbConnection Open();

        /// <summary>The schema version stored in the database, 0 for a new one.</summary>
        protected abstract int ReadSchemaVersion();

        /// <summary>
        /// One upgrade step: creates the missing tables (version 1 the entries and images, 2 the
        /// attachments and handbook pages) and stores the version.
        /// </summary>
        protected abstract void CreateTables(int version);

        /// <summary>
        /// Shared by the entry methods and both nested stores.
        /// </summary>
        protected static void AddParameter(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            // A null value becomes DBNull.Value, which is how a public attachment gets a NULL
            // PrivateType.
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        /// <summary>Only the two fixed collection names reach SQL text; values always go as parameters.</summary>
        private static string Table(string collection)
        {
            // For example, "Images" maps to the Images table, while any other string, null
            // included, maps to Connections.
            return collection == DataSourceCollections.Images ? DataSourceCollections.Images : DataSourceCollections.Connections;
        }

        /// <summary>Brings the schema up to date; done before a batch opens its transaction.</summary>
        private void EnsureSchema()
        {
            // IsUpgradeRequired reads the stored version, so outside a batch every command queries
            // the schema version first. Upgrade is called only when a step is pending. Its false
            // result, already traced by the upgrader, becomes an exception here, so no command
            // runs on an old schema.
            if (Upgrader.IsUpgradeRequired && !Upgrader.Upgrade())
            {
                throw new InvalidOperationException(string.Format("The database of the data source {0} could not be upgraded.", Name));
            }
        }

        /// <summary>Runs one command, inside the batch's transaction when one is open, else in its own.</summary>
        private T Run<T>(Func<DbCommand, T> action)
        {
            // Inside a batch the schema was checked when the batch began, so this path goes
            // straight to the shared command.
            if (batchConnection != null)
            {
                using var command = batchConnection.CreateCommand();
                command.Transaction = batchTransaction;
                return action(command);
            }

            // Outside a batch the command commits only if action returns. When it throws, Commit
            // is skipped and the using declarations dispose the uncommitted transaction and the
            // connection.
            EnsureSchema();
            using var connection = Open();
            using var transaction = connection.BeginTransaction();
            using var ownCommand = connection.CreateCommand();
            ownCommand.Transaction = transaction;
            T result = action(ownCommand);
            transaction.Commit();
            return result;
        }

        /// <summary>
        /// The attachments: one row each, with the item's XML (without its data) and its data. A
        /// private attachment is stored with its type (handbook pictures by their "handbook" sub
        /// type), a public one with none.
        /// </summary>
        private sealed class DatabaseAttachment : DataSourceAttachment
        {
            /// <summary>
            /// This serializer leaves AttachmentData out (see CreateItemSerializer) and is kept
            /// static, so it is built once.
            /// </summary>
            private static readonly XmlSerializer itemSerializer = CreateItemSerializer();

            private readonly DatabaseConnectionDataSource owner;

            public DatabaseAttachment(DatabaseConnectionDataSource owner)
            {
                this.owner = owner;
            }

            public override bool IsSupported => true;

            public override byte[] GetDocument(AttachmentItem attachment, bool throwOnError)
            {
                try
                {
                    // ExecuteScalar gives null when no row matches, and the as cast turns a value
                    // that is not a byte[] (such as DBNull) into null, so both cases end in the
                    // KeyNotFoundException below.
                    var data = owner.Run(command =>
                    {
                        command.CommandText = "SELECT Data FROM Attachments WHERE ID = @id";
                        AddParameter(command, "@id", attachment.ID.ToString());
                        return command.ExecuteScalar();
                    });

                    return data as byte[] ?? throw new KeyNotFoundException(string.Format("The attachment {0} is not in the data source {1}.", attachment.Title, owner.Name));
                }
                catch (Exception ex) when (!throwOnError)
                {
                    // With throwOnError false, any failure, a missing row included, is logged and
                    // answered with null. With it true, the filter lets the exception pass
                    // unchanged.
                    LogManager.LogSilentError(ex);
                    return null;
                }
            }

            public override SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
            {
                return Read(connection, null);
            }

            public override SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType type)
            {
                return Read(connection, type);
            }

            public override void SaveAttachment(AttachmentItem attachment, byte[] data)
            {
                // The item's XML is built once, before the command, and holds no data; the data
                // goes into its own column.
                using var writer = new StringWriter();
                itemSerializer.Serialize(writer, attachment);
                owner.Run(command =>
                {
                    command.CommandText = "DELETE FROM Attachments WHERE ID = @id; INSERT INTO Attachments (ID, ConnectionID, PrivateType, Item, Data) VALUES (@id, @connection, @type, @item, @data)";
                    AddParameter(command, "@id", attachment.ID.ToString());
                    AddParameter(command, "@connection", attachment.ConnectionID.ToString());
                    // A public attachment stores NULL here, which is what Read's PrivateType IS
                    // NULL condition selects.
                    AddParameter(command, "@type", attachment.IsPrivate ? (int)TypeOf(attachment) : null);
                    AddParameter(command, "@item", writer.ToString());
                    // A null payload is stored as an empty array rather than NULL.
                    AddParameter(command, "@data", data ?? Array.Empty<byte>());
                    return command.ExecuteNonQuery();
                });
            }

            /// <summary>The items of the entry, without their data; the public ones for a null type.</summary>
            private SortableBindingList<AttachmentItem> Read(Connection connection, PrivateAttachmentType? type)
            {
                return owner.Run(command =>
                {
                    // Only the fixed condition text changes with type; the connection ID and the
                    // type still travel as parameters.
                    command.CommandText = "SELECT Item FROM Attachments WHERE ConnectionID = @connection AND " + (type.HasValue ? "PrivateType = @type" : "PrivateType IS NULL");
                    AddParameter(command, "@connection", connection.ID.ToString());
                    AddParameter(command, "@type", (int?)type);
                    var result = new SortableBindingList<AttachmentItem>();
                    using var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        using var text = new StringReader(reader.GetString(0));
                        result.Add((AttachmentItem)itemSerializer.Deserialize(text));
                    }

                    return result;
                });
            }

            private static XmlSerializer CreateItemSerializer()
            {
                var overrides = new XmlAttributeOverrides();
                // Ignoring AttachmentData keeps the data out of the Item column; SaveAttachment
                // writes the data separately to the Data column.
                overrides.Add(typeof(AttachmentItem), nameof(AttachmentItem.AttachmentData), new XmlAttributes { XmlIgnore = true });
                return new XmlSerializer(typeof(AttachmentItem), overrides);
            }
        }

        /// <summary>The handbook pages: one row each, with the page's XML.</summary>
        private sealed class DatabaseHandbook : DataSourceHandbook
        {
            private static readonly XmlSerializer pageSerializer = new XmlSerializer(typeof(ConnectionHandbookPage));

            private readonly DatabaseConnectionDataSource owner;

            public DatabaseHandbook(DatabaseConnectionDataSource owner)
            {
                this.owner = owner;
            }

            public override bool IsSupported => true;

            public override void SaveHandbookPages(Connection connection, ConnectionHandbookPage[] pages)
            {
                // Each page is saved by its own Run call. Outside a batch, each page therefore
                // commits separately, and a failure part-way leaves the earlier pages saved. An
                // empty array writes nothing.
                foreach (var page in pages)
                {
                    using var writer = new StringWriter();
                    pageSerializer.Serialize(writer, page);
                    owner.Run(command =>
                    {
                        // Same replace-by-ID pattern as the entries: saving a page again
                        // overwrites its earlier row.
                        command.CommandText = "DELETE FROM HandbookPages WHERE ID = @id; INSERT INTO HandbookPages (ID, ConnectionID, Data) VALUES (@id, @connection, @data)";
                        AddParameter(command, "@id", page.ID.ToString());
                        AddParameter(command, "@connection", connection.ID.ToString());
                        AddParameter(command, "@data", writer.ToString());
                        return command.ExecuteNonQuery();
                    });
                }
            }

            protected override ConnectionHandbookPage[] Read(Guid connectionId)
            {
                return owner.Run(command =>
                {
                    // There is no ORDER BY, so the pages come back in whatever order the database
                    // returns them.
                    command.CommandText = "SELECT Data FROM HandbookPages WHERE ConnectionID = @connection";
                    AddParameter(command, "@connection", connectionId.ToString());
                    var result = new List<ConnectionHandbookPage>();
                    using var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        using var text = new StringReader(reader.GetString(0));
                        result.Add((ConnectionHandbookPage)pageSerializer.Deserialize(text));
                    }

                    return result.ToArray();
                });
            }
        }
    }
}
