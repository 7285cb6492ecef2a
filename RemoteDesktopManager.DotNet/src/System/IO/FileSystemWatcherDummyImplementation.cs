/*
 * Offers a component with the same properties and events as FileSystemWatcher, but it only stores
 * the values assigned to it. Setting EnableRaisingEvents starts no watching, nothing in the class
 * raises Changed, Created, Deleted, Error or Renamed, and BeginInit and EndInit do nothing. Code
 * written against the watcher's shape can therefore configure it and subscribe to it without
 * receiving notifications.
 */
using System;
using System.ComponentModel;
using System.Runtime.Versioning;
using Microsoft.Win32;

namespace System.IO
{
    public class FileSystemWatcherDummyImplementation : Component, ISupportInitialize
    {
        [DefaultValue(false)]
        [Description("Flag to indicate if this instance is active")]
        public bool EnableRaisingEvents
        {
            get;
            set;
        }

        /// <summary>
        /// The DefaultValue attributes only describe defaults for designers, because the
        /// auto-properties are not initialized. Filter and Path therefore start as null rather than
        /// "*.*" and "", and InternalBufferSize starts at 0 rather than 8192.
        /// </summary>
        [DefaultValue("*.*")]
        [Description("File name filter pattern")]
        [SettingsBindable(true)]
        [TypeConverter("System.Diagnostics.Design.StringValueConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string Filter
        {
            get;
            set;
        }

        [DefaultValue(false)]
        [Description("Flag to indicate we want to watch subdirectories")]
        public bool IncludeSubdirectories
        {
            get;
            set;
        }

        [Browsable(false)]
        [DefaultValue(8192)]
        public int InternalBufferSize
        {
            get;
            set;
        }

        /// <summary>
        /// Likewise starts at zero, not at the combination named in its attribute.
        /// </summary>
        [DefaultValue(NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite)]
        [Description("Flag to indicate which change event we want to monitor")]
        public NotifyFilters NotifyFilter
        {
            get;
            set;
        }

        [DefaultValue("")]
        [Description("The directory to monitor")]
        [SettingsBindable(true)]
        [TypeConverter("System.Diagnostics.Design.StringValueConverter, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [Editor("System.Diagnostics.Design.FSWPathEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        public string Path
        {
            get;
            set;
        }

        /// <summary>
        /// Overriding Site with an auto-property keeps the site in this class's own backing field
        /// instead of the storage held by Component.
        /// </summary>
        [Browsable(false)]
        public override ISite Site
        {
            get;
            set;
        }

        [DefaultValue(null)]
        [Description("The object used to marshal the event handler calls resulting from a directory change")]
        [Browsable(false)]
        public ISynchronizeInvoke SynchronizingObject
        {
            get;
            set;
        }

        [Description("Occurs when a file/directory change matches the filter")]
        public event FileSystemEventHandler Changed;

        [Description("Occurs when a file/directory creation matches the filter")]
        public event FileSystemEventHandler Created;

        [Description("Occurs when a file/directory deletion matches the filter")]
        public event FileSystemEventHandler Deleted;

        [Browsable(false)]
        public event ErrorEventHandler Error;

        [Description("Occurs when a file/directory rename matches the filter")]
        public event RenamedEventHandler Renamed;

        /// <summary>
        /// ISupportInitialize requires these methods, and with no batched setup both calls have no
        /// effect.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
