using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Brings entries written by older versions or carried in by imports to the current form:
    /// clear-text secrets move into their protected fields.
    /// </summary>
    public static class MigrationConnectionManager
    {
        public static MigrateConnectionAction[] Actions { get; } =
        {
            new MigrateConnectionAction("ProtectClearTextPassword",
                c => !string.IsNullOrEmpty(c.ClearTextPassword),
                c =>
                {
                    c.HostPassword = c.ClearTextPassword;
                    c.ClearTextPassword = string.Empty;
                }),
            new MigrateConnectionAction("ProtectClearTextConnectionString",
                c => !string.IsNullOrEmpty(c.Credentials?.ClearTextConnectionString),
                c =>
                {
                    c.Credentials.ConnectionString = c.Credentials.ClearTextConnectionString;
                    c.Credentials.ClearTextConnectionString = string.Empty;
                }),
            new MigrateConnectionAction("MoveClearTextPrivateKey",
                c => !string.IsNullOrEmpty(c.ClearTextPrivateKeyData) && GetPrivateKeySettings(c) != null,
                c =>
                {
                    GetPrivateKeySettings(c).PrivateKeyData = c.ClearTextPrivateKeyData;
                    c.ClearTextPrivateKeyData = string.Empty;
                })
        };

        /// <summary>Applies the actions the entry needs; true when it changed.</summary>
        public static bool Migrate(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            bool changed = false;
            foreach (var action in Actions.Where(a => a.IsRequired(connection)))
            {
                action.Apply(connection);
                changed = true;
            }

            return changed;
        }

        /// <summary>Migrates the entry and, when it changed, saves it in the engine.</summary>
        public static void MigrateConnection(ConnectionEngine engine, Connection connection)
        {
            if (Migrate(connection))
            {
                engine.SaveConnection(connection);
                LogManager.LogDebug($"Entry {connection.Name} ({connection.ID}) migrated.");
            }
        }

        /// <summary>Migrates every entry of the engine in one batch; true when any changed.</summary>
        public static bool MigrateDataSource(ConnectionEngine engine)
        {
            var toSave = engine.Connections.Where(Migrate).ToArray();
            if (toSave.Length > 0)
            {
                engine.DataSource.SaveConnections(toSave);
                LogManager.LogDebug($"{toSave.Length} entries of {engine.DataSource.Name} migrated.");
            }

            return toSave.Length > 0;
        }

        /// <summary>Migrates the "my personal credentials" template; true when it changed and must be saved again.</summary>
        public static bool MigrateMyPersonnalCredentials(Connection template)
        {
            return Migrate(template);
        }

        private static PrivateKeySettings GetPrivateKeySettings(Connection connection)
        {
            return connection.ConnectionType == ConnectionType.Credentials ? connection.Credentials : ConnectionTypeManager.Find(connection)?.GetPrivateKeySettings(connection);
        }
    }

    /// <summary>One migration step: when an entry needs it, and what it changes.</summary>
    public class MigrateConnectionAction
    {
        private readonly Func<Connection, bool> isRequired;
        private readonly Action<Connection> apply;

        public MigrateConnectionAction(string name, Func<Connection, bool> isRequired, Action<Connection> apply)
        {
            Name = name;
            this.isRequired = isRequired;
            this.apply = apply;
        }

        public string Name { get; }

        public bool IsRequired(Connection connection) => isRequired(connection);

        public void Apply(Connection connection) => apply(connection);
    }
}
