using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The user's favourite entries, kept by folder in the current data source's favourite file.
    /// </summary>
    public static class FavoriteManager
    {
        private static readonly object syncRoot = new object();
        private static string loadedFileName;
        private static List<FavoriteFolder> folders;

        public static ICustomConnectionFolder[] Folders
        {
            get
            {
                lock (syncRoot)
                {
                    return Load().ToArray<ICustomConnectionFolder>();
                }
            }
        }

        /// <summary>
        /// Puts the entry in the favourite folder (created when missing) and saves the list. An
        /// entry already there is not added twice.
        /// </summary>
        public static void AddToFavorite(Connection connection, string path)
        {
            if (connection == null)
            {
                return;
            }

            lock (syncRoot)
            {
                var list = Load();
                var folder = list.FirstOrDefault(f => string.Equals(f.Name, path ?? string.Empty, StringComparison.OrdinalIgnoreCase));
                if (folder == null)
                {
                    folder = new FavoriteFolder { Name = path ?? string.Empty };
                    list.Add(folder);
                }

                if (!folder.IDs.Contains(connection.IDString, StringComparer.OrdinalIgnoreCase))
                {
                    folder.IDs.Add(connection.IDString);
                    SerializationManager.SaveObjectToFile(loadedFileName, list.ToArray());
                }
            }
        }

        /// <summary>
        /// The folders of the current data source's file, read again when the data source changed.
        /// </summary>
        private static List<FavoriteFolder> Load()
        {
            var fileName = FileManager.CurrentFavoriteFolderListFileName;
            if (folders == null || fileName != loadedFileName)
            {
                loadedFileName = fileName;
                folders = (File.Exists(fileName) ? SerializationManager.LoadObjectFromFile<FavoriteFolder[]>(fileName) : null)?.ToList() ?? new List<FavoriteFolder>();
            }

            return folders;
        }
    }
}
