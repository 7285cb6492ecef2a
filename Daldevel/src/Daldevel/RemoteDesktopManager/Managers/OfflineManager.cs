using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The offline mode: a copy of a vault's entries saved on the device while connected, used
    /// when its data source cannot be reached.
    /// </summary>
    public static class OfflineManager
    {
        private static volatile bool isOffline;

        public static bool IsOffline => isOffline;

        /// <summary>
        /// Switches to the saved copy of the engine when the data source allows offline use and a
        /// copy exists. silent leaves the user uninformed.
        /// </summary>
        public static void GoOffline(ConnectionEngine engine, bool silent = false)
        {
            if (engine == null || !engine.AllowOffline())
            {
                return;
            }

            LoadSecurity(engine);
            if (engine.OfflineEngine == null)
            {
                if (!silent)
                {
                    UIManager.ShowErrorMessage(string.Format(Properties.MsgResources.TheFileXisEmptyOrInvalid, FileManager.GetOfflineFileName(engine)));
                }

                return;
            }

            isOffline = true;
            LogManager.LogInfo($"Offline mode: {engine.DataSource.Name}");
        }

        public static void GoOnline()
        {
            isOffline = false;
            ConnectionManager.IsReady = ConnectionManager.DataSource?.IsReady ?? false;
        }

        /// <summary>
        /// Saves the engine's entries as its offline copy, when offline use is allowed.
        /// </summary>
        public static void Save(ConnectionEngine engine)
        {
            if (engine == null || isOffline || !engine.AllowOffline())
            {
                return;
            }

            SerializationManager.SaveObjectToFile(FileManager.GetOfflineFileName(engine), engine.Connections);
        }

        /// <summary>
        /// Forgets the loaded offline copy and, with deleteFiles, the saved one.
        /// </summary>
        public static void Reset(ConnectionEngine engine, bool deleteFiles)
        {
            if (engine == null)
            {
                return;
            }

            engine.OfflineEngine = null;
            if (deleteFiles)
            {
                File.Delete(FileManager.GetOfflineFileName(engine));
                File.Delete(FileManager.GetOfflineFileName(engine, null, true));
            }
        }

        /// <summary>
        /// Loads the saved copy of the engine (for the user it was saved for) once, so its
        /// security can decide whether the user may go offline.
        /// </summary>
        public static void LoadSecurity(ConnectionEngine engine)
        {
            if (engine == null || engine.OfflineEngine != null)
            {
                return;
            }

            var fileName = FileManager.GetOfflineFileName(engine);
            if (!File.Exists(fileName) || SerializationManager.IsEmptyXmlFile(fileName))
            {
                return;
            }

            var connections = SerializationManager.LoadObjectFromFile(fileName, typeof(Connection[])) as Connection[];
            engine.OfflineEngine = new ConnectionEngine(engine.DataSource, engine.RepositoryID, engine.IsPrivate) { User = engine.User };
            engine.OfflineEngine.LoadOffline(connections ?? Array.Empty<Connection>());
        }

        /// <summary>
        /// Whether the entry's document is copied for offline use, as set on the entry.
        /// </summary>
        public static SynchronizeDocumentToOfflineMode GetSynchronizeDocumentToOfflineMode(ConnectionEngine engine, Connection connection)
        {
            return connection.Security.SynchronizeDocumentToOfflineMode;
        }
    }
}
