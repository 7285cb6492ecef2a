/*
 * Maps the Android file observer onto the FileSystemWatcher-style surface. Setting
 * EnableRaisingEvents first builds a GenericFileObserver on the path made from Path and Filter,
 * wires its callback to OnEvent, and then starts or stops it. OnEvent drops events outside the
 * mask derived from NotifyFilter, rebuilds a full directory and file name from the observer's
 * relative path, converts the event kind to a WatcherChangeTypes value and raises Changed. Path
 * and Filter must be set before the first assignment to EnableRaisingEvents, because the observer
 * is created only once and later changes to them are not passed on.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.OS;
using Android.Systems;

// ReSharper disable once CheckNamespace
namespace System.IO
{
    public class FileObserverToFileSystemWatcherAdapter : Component, ISupportInitialize
    {
        private bool enableRaisingEvents;
        /// <summary>
        /// Stays null until EnableRaisingEvents is first assigned, and is then kept for the life of
        /// the instance.
        /// </summary>
        private GenericFileObserver fileObserver;

        [DefaultValue(false)]
        [Description("Flag to indicate if this instance is active")]
        public bool EnableRaisingEvents
        {
            get
            {
                return enableRaisingEvents;
            }
            set
            {
                enableRaisingEvents = value;
                if (fileObserver == null)
                {
                    fileObserver = new GenericFileObserver(Combine(Path, Filter, null));
                    fileObserver.OnEventCallback = OnEvent;
                }
                // Start or stop is called on every assignment, even when the value has not
                // changed.
                if (value)
                {
                    fileObserver.StartWatching();
                }
                else
                {
                    fileObserver.StopWatching();
                }
            }
        }

        [DefaultValue("*.*")]
        [Description("File name filter pattern")]
        public string Filter { get; set; }

        [DefaultValue(NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite)]
        [Description("Flag to indicate which change event we want to monitor")]
        public NotifyFilters NotifyFilter { get; set; }

        [DefaultValue("")]
        [Description("The directory to monitor")]
        public string Path { get; set; }

        [Description("Occurs when a file/directory change matches the filter")]
        public event FileSystemEventHandler Changed;

        /// <summary>
        /// Joins two path pieces with one separator. A null or empty part returns the other
        /// unchanged, and one leading separator on the second part is dropped so it is not doubled.
        /// Example: Combine("/data/logs", "/a.txt", "/") strips the second part to "a.txt" and,
        /// since "/data/logs" has no trailing "/", returns "/data/logs/a.txt".
        /// </summary>
        public static string Combine(string path1, string path2, string pathSeparator)
        {
            // Android and Java's file path separators can only be / but it will be easier to write path code by using Path class
            if (string.IsNullOrEmpty(pathSeparator))
            {
                pathSeparator = System.IO.Path.DirectorySeparatorChar.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            if (string.IsNullOrEmpty(path1))
            {
                return path2;
            }

            if (string.IsNullOrEmpty(path2))
            {
                return path1;
            }

            string argument = path2;
            if (argument.StartsWith(pathSeparator))
            {
                argument = argument.Remove(0, 1);
            }

            if (path1.EndsWith(pathSeparator))
            {
                return path1 + argument;
            }

            return path1 + pathSeparator + argument;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void OnEvent(FileObserverEvents e, string path)
        {
            // The mask comes from a switch on the whole NotifyFilter value, so a case matches only
            // when a single flag is set. A combination such as FileName | DirectoryName, or zero,
            // falls through to AllEvents.
            var filterStatement = ToFileObserverEvents(NotifyFilter);

            // Filter the event not in the filter
            if ((e & filterStatement) != e)
            {
                // Reached when e has any bit outside the mask. For example, the mask Modify |
                // CloseWrite lets Modify through but stops Create here.
                return;
            }

            // The observer reports paths relative to the watched folder, so the folder is put
            // back in front to give the full path.
            var directory = string.IsNullOrEmpty(path)
                                ? Path + string.Empty
                                : System.IO.Path.GetDirectoryName(Combine(Path, path, null)) + string.Empty;
            // Appending string.Empty turns a null from Path, GetDirectoryName or GetFileName into
            // "", so the event args never get null text. Example: Path "/x" with path "sub/a.txt"
            // gives directory "/x/sub" and file name "a.txt".
            var fileName = string.IsNullOrEmpty(path)
                               ? string.Empty
                               : System.IO.Path.GetFileName(path) + string.Empty;

            var watcherEvents = ToWatcherChangeTypes(e);

            var args = new FileSystemEventArgs(watcherEvents, directory, fileName);

            Changed?.Invoke(this, args);
        }

        private static FileObserverEvents ToFileObserverEvents(NotifyFilters filters)
        {
            switch (filters)
            {
                case NotifyFilters.Attributes:
                case NotifyFilters.Security:
                    return FileObserverEvents.Attrib;
                case NotifyFilters.CreationTime:
                    return FileObserverEvents.Create;
                case NotifyFilters.DirectoryName:
                    return FileObserverEvents.MovedFrom | FileObserverEvents.MovedTo;
                case NotifyFilters.FileName:
                case NotifyFilters.Size:
                case NotifyFilters.LastWrite:
                    return FileObserverEvents.Modify | FileObserverEvents.CloseWrite;
                case NotifyFilters.LastAccess:
                    return FileObserverEvents.Access | FileObserverEvents.CloseNowrite;
            }

            return FileObserverEvents.AllEvents;
        }

        /// <summary>
        /// Only exact single event values map to a change type. Any other value, including one with
        /// several bits set, yields WatcherChangeTypes.All.
        /// </summary>
        private static WatcherChangeTypes ToWatcherChangeTypes(FileObserverEvents events)
        {
            switch (events)
            {
                case FileObserverEvents.Attrib:
                case FileObserverEvents.Modify:
                    return WatcherChangeTypes.Changed;
                case FileObserverEvents.CloseWrite:
                    return WatcherChangeTypes.Changed;
                case FileObserverEvents.Create:
                    return WatcherChangeTypes.Created;
                case FileObserverEvents.Delete:
                case FileObserverEvents.DeleteSelf:
                    return WatcherChangeTypes.Deleted;
                case FileObserverEvents.MoveSelf:
                case FileObserverEvents.MovedFrom:
                case FileObserverEvents.MovedTo:
                    return WatcherChangeTypes.Renamed;
            }

            return WatcherChangeTypes.All;
        }
    }
}
