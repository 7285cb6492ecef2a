/*
 * Handles named connection play lists kept as XML files in the current data source's PlayLists
 * folder: cloning them, loading, deleting, closing their open connections and storing the default
 * list in the options. Files are located through GetPlayListFileNames, which yields a path built
 * from a file-safe version of the name first and from the name as given second. Loading takes the
 * first of these paths that exists. Items refer to connections by ID within a data source, and
 * closing acts only on items that belong to the current data source.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.Script;
using Daldevel.RemoteDesktopManager.Script.Helpers;
using Daldevel.RemoteDesktopManager.Scripting.Tasks;
using Daldevel.Utils;
using System;
using System.Linq;
using Log = Daldevel.RemoteDesktopManager.Managers.LogManager;
using IOPath = System.IO.Path;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class PlayListManager
    {
        public static bool Loaded { get; private set; }

        public const string LastOpenedTabPlayListName = "LastOpened";
        public const string NoDefaultPlayListID = "3177799C-4367-4EB7-8100-6C725091BD12";

        private static readonly System.Collections.Generic.List<ConnectionPlayList> openedPlayLists = new System.Collections.Generic.List<ConnectionPlayList>();

        public static ConnectionPlayList ClonePlayList(ConnectionPlayList connectionPlayList, bool resetDataSourceID)
        {
            // Copies the name, item list and display fields into a new instance.
            ConnectionPlayList connectionPlayListNew = new ConnectionPlayList(connectionPlayList.Name, connectionPlayList.List);

            connectionPlayListNew.Description = connectionPlayList.Description;
            connectionPlayListNew.WaitTime = connectionPlayList.WaitTime;
            connectionPlayListNew.MacroExecutionMode = connectionPlayList.MacroExecutionMode;
            connectionPlayListNew.ImageName = connectionPlayList.ImageName;
            connectionPlayListNew.Image = connectionPlayList.Image;
            connectionPlayListNew.ImageMD5 = connectionPlayList.ImageMD5;

            // With resetDataSourceID, every item is pointed at the current data source, so the
            // clone resolves its connections there.
            if (resetDataSourceID)
            {
                foreach (ConnectionPlayListItem connectionPlayListItem in connectionPlayListNew.List)
                {
                    connectionPlayListItem.DataSourceID = ConnectionManager.DataSource.ID;
                }
            }

            return connectionPlayListNew;
        }

        public static void ClosePlayList(ConnectionPlayList playList)
        {
            if (playList == null) 
            {
                return;
            }

            foreach (ConnectionPlayListItem connectionPlayListItem in playList.List)
            {
                // Only items recorded for the current data source are closed; items from any other
                // data source are skipped.
                if (connectionPlayListItem.DataSourceID != ConnectionManager.DataSource.ID)
                {
                    continue;
                }

                Connection connection = EngineCurrencyManager.DataSourceEngine.FindConnection(connectionPlayListItem.ConnectionID);
                
                // Connections that can no longer be found, or that are not open, are left alone.
                if (connection != null && OpenedConnectionManager.IsOpened(connection))
                {
                    ConnectionManager.CloseConnection(connection);
                }
            }
        }

        public static void DeletePlayList(string name)
        {
            try
            {
                // Only the first candidate path, the one built from the file-safe name, is checked
                // and deleted. Nothing happens when that file does not exist, and errors are only
                // logged.
                string[] fileNames = GetPlayListFileNames(name).ToArray();

                if (fileNames.IsNullOrEmpty() || !System.IO.File.Exists(fileNames[0]))
                {
                    return;
                }
                
                System.IO.File.Delete(fileNames[0]);
            }
            catch (Exception ex)
            {
                Log.LogDebug(ex);
            }
        }

        public static ConnectionPlayList EditPlayList(ConnectionPlayList playList, bool edit = false)
        {
            return null;
        }

        public static void ExecutePlayList(ConnectionPlayList playList, OpenConnectionMode openConnectionMode, bool checkDataSource = true)
        {
            
        }

        public static void ExecutePlayList(string name, OpenConnectionMode openConnectionMode, bool checkDataSource = true)
        {
            // GetPlayList gives null when no file exists or loading fails, and that null is passed
            // straight on.
            ExecutePlayList(GetPlayList(name), openConnectionMode, checkDataSource);
        }

        public static void ExecuteScriptAgainstPlayList(ConnectionPlayList playList, bool embedded, bool checkDataSource, Connection scriptConnection, int scriptDelay)
        {
            
        }

        #region Public Methods

        public static ConnectionPlayList GetPlayList(string name)
        {
            try
            {
                //We need multiple check because in the past the filename was based on the old name
                var fileNames = GetPlayListFileNames(name);

                // Candidate paths are tried in order, and the first file that exists is
                // deserialized. Any exception, including a deserialization failure, leads to null.
                foreach (string fileName in fileNames)
                {
                    if (System.IO.File.Exists(fileName))
                    {
                        return SerializationManager.LoadObjectFromFile<ConnectionPlayList>(fileName);
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                Log.LogDebug(ex);
                return null;
            }
        }

        public static string[] GetPlayListNames()
        {
            return Array.Empty<string>();
        }

        public static ConnectionPlayList[] GetPlayLists()
        {
            return Array.Empty<ConnectionPlayList>();
        }

        public static void OpenPlayListOnStartup()
        {
            
        }

        public static bool RenamePlayList(string oldName, string newName)
        {
            return false;
        }

        public static void SaveOpenedConnections()
        {
            
        }

        public static bool SavePlayList(ConnectionPlayList playList, bool overwrite = true)
        {
            return false;
        }

        public static void SelectPlayList(ConnectionPlayList playList, bool isPrivate)
        {
        
        }

        public static void SetPlayListToDefault(string playListName)
        {
            // Options are saved only when the default actually changes, so repeating the same name
            // does not write the options again.
            if (OptionManager.Options.DefaultPlayList != playListName)
            {
                OptionManager.Options.DefaultPlayList = playListName;

                OptionManager.SaveOptions(false);
            }
        }

        #endregion

        #region Private Methods

        private static void ApplyOpenConnectionMode(ConnectionPlayList savedConnectionPlayList, ConnectionPlayList newConnectionPlayList)
        {
            foreach (ConnectionPlayListItem connectionPlayListItem in newConnectionPlayList.List)
            {
                // Items are matched by ConnectionID, and items missing from the saved list keep
                // their own mode. SingleOrDefault throws if the saved list contains the same
                // ConnectionID twice.
                ConnectionPlayListItem savedConnectionPlayListItem = savedConnectionPlayList.List.SingleOrDefault(item => item.ConnectionID == connectionPlayListItem.ConnectionID);

                if (savedConnectionPlayListItem != null)
                {
                    connectionPlayListItem.OpenConnectionMode = savedConnectionPlayListItem.OpenConnectionMode;
                }
            }
        }

        private static bool CanOpenPlaylist(ConnectionPlayList playList)
        {
            return true;
        }

        private static Connection Execute(ConnectionPlayList playList, OpenConnectionMode openConnectionMode, bool checkDataSource)
        {
            return null;
        }

        private static Connection ExecuteAgainstOpened(ConnectionPlayList playList)
        {
            return null;
        }
        
        private static Connection GetPlayListConnection(ConnectionPlayListItem playListItem)
        {
            // Null when the connection no longer exists in the current data source engine.
            Connection connection = EngineCurrencyManager.DataSourceEngine.FindConnection(playListItem.ConnectionID);

            if (connection == null)
            {
                return null;
            }

            // The group override is applied to a clone, not to the instance that FindConnection
            // returned. An empty GroupMain keeps the connection's own group.
            connection = connection.Clone(true, true);

            if (!string.IsNullOrEmpty(playListItem.GroupMain))
            {
                connection.ResetGroupMain(playListItem.GroupMain);
            }

            return connection;
        }

        /// <summary>
        /// The files a play list may be kept in, in the current data source's PlayLists folder:
        /// its name made safe for a file name, then its name as it is (older files).
        /// </summary>
        private static System.Collections.Generic.IEnumerable<string> GetPlayListFileNames(string name)
        {
            string folder = IOPath.Combine(FileManager.CurrentDataSourceDirectory, "PlayLists");
            // Each character that is invalid in a file name becomes '_'. For example, "Work/Home"
            // gives "Work_Home" on Android, where '/' is invalid.
            string safeName = string.Concat(name.Select(c => IOPath.GetInvalidFileNameChars().Contains(c) ? '_' : c));
            // Distinct collapses the two candidates into one when no character was replaced. For
            // "Work/Home" the paths are PlayLists/Work_Home.xml and then PlayLists/Work/Home.xml.
            return new[] { safeName, name }.Distinct().Select(fileName => IOPath.Combine(folder, fileName + ".xml"));
        }

        private static bool IsExcluded(string name)
        {
            // True for every name except LastOpenedTabPlayListName; for example, "LastOpened"
            // gives false and "Work" gives true.
            return name != LastOpenedTabPlayListName;
        }

        #endregion
    }
}
