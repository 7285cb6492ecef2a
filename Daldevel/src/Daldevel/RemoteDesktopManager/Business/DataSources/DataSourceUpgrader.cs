namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Brings the schema of a database source to the version this program writes. Each action
    /// upgrades from one version to the next; <see cref="DatabaseVersion"/> is read from the
    /// database and the actions above it are pending.
    /// </summary>
    public class DataSourceUpgrader
    {
        private readonly Func<int> readVersion;
        private readonly Action<int>[] actions;

        /// <param name="readVersion">Reads the schema version stored in the database.</param>
        /// <param name="actions">actions[i] upgrades version i to i + 1 (and stores the new version).</param>
        public DataSourceUpgrader(Func<int> readVersion, params Action<int>[] actions)
        {
            this.readVersion = readVersion;
            this.actions = actions ?? Array.Empty<Action<int>>();
        }

        public int DatabaseVersion => readVersion();

        public int TargetVersion => actions.Length;

        public int UpgradeActionCount => Math.Max(0, TargetVersion - DatabaseVersion);

        public bool IsUpgradeRequired => UpgradeActionCount > 0;

        /// <summary>Runs the pending actions in order; false if one fails.</summary>
        public bool Upgrade()
        {
            try
            {
                for (int version = DatabaseVersion; version < TargetVersion; version++)
                {
                    actions[version](version + 1);
                }

                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError("Database upgrade failed: " + ex.Message);
                return false;
            }
        }
    }
}
