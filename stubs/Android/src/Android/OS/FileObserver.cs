// Stand-in for the Android host: a file observer that raises its events from a
// System.IO.FileSystemWatcher on the watched path, with paths relative to the watched folder.
namespace Android.OS
{
    [Flags]
    public enum FileObserverEvents
    {
        Access = 1,
        Modify = 2,
        Attrib = 4,
        CloseWrite = 8,
        CloseNowrite = 16,
        Open = 32,
        MovedFrom = 64,
        MovedTo = 128,
        Create = 256,
        Delete = 512,
        DeleteSelf = 1024,
        MoveSelf = 2048,
        AllEvents = 4095,
    }

    public abstract class FileObserver : Java.Lang.Object
    {
        private readonly string path;
        private readonly FileObserverEvents mask;
        private FileSystemWatcher watcher;

        protected FileObserver(string path) : this(path, FileObserverEvents.AllEvents)
        {
        }

        protected FileObserver(string path, FileObserverEvents mask)
        {
            this.path = path;
            this.mask = mask;
        }

        public abstract void OnEvent(FileObserverEvents e, string path);

        public void StartWatching()
        {
            if (watcher != null)
            {
                return;
            }

            bool isFile = File.Exists(path);
            watcher = new FileSystemWatcher(isFile ? Path.GetDirectoryName(path) : path, isFile ? Path.GetFileName(path) : "*")
            {
                NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.Size,
            };
            // Only create, modify, delete and the two move events are ever raised, so Access,
            // Attrib, Open, the close events, DeleteSelf and MoveSelf never arrive, though Android
            // reports them.
            watcher.Created += (s, e) => Raise(FileObserverEvents.Create, e.Name);
            watcher.Changed += (s, e) => Raise(FileObserverEvents.Modify, e.Name);
            watcher.Deleted += (s, e) => Raise(FileObserverEvents.Delete, e.Name);
            watcher.Renamed += (s, e) =>
            {
                Raise(FileObserverEvents.MovedFrom, e.OldName);
                Raise(FileObserverEvents.MovedTo, e.Name);
            };
            watcher.EnableRaisingEvents = true;
        }

        public void StopWatching()
        {
            watcher?.Dispose();
            watcher = null;
        }

        private void Raise(FileObserverEvents e, string name)
        {
            if ((mask & e) != 0)
            {
                OnEvent(e, name);
            }
        }
    }
}
