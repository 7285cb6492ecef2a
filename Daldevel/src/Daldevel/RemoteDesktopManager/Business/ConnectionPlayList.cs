using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A saved list of entries opened together, in order, waiting <see cref="WaitTime"/> seconds
    /// between two. Kept as an XML file.
    /// </summary>
    public class ConnectionPlayList
    {
        public ConnectionPlayList()
        {
        }

        /// <summary>
        /// The list is kept as given, not copied.
        /// </summary>
        public ConnectionPlayList(string name, List<ConnectionPlayListItem> list)
        {
            Name = name ?? string.Empty;
            List = list ?? new List<ConnectionPlayListItem>();
        }

        public string Name { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public List<ConnectionPlayListItem> List { get; set; } = new List<ConnectionPlayListItem>();

        public int WaitTime { get; set; }

        public MacroExecutionMode MacroExecutionMode { get; set; }

        public string ImageName { get; set; } = string.Empty;

        /// <summary>
        /// The MD5 of the custom picture, to tell a changed picture.
        /// </summary>
        public string ImageMD5 { get; set; } = string.Empty;

        [XmlIgnore]
        public Image Image { get; set; }
    }

    /// <summary>
    /// One entry of a play list, found by its ID in the data source it was added from.
    /// </summary>
    public class ConnectionPlayListItem
    {
        public Guid ConnectionID { get; set; }

        public Guid DataSourceID { get; set; }

        /// <summary>
        /// The folder the entry is opened under; empty keeps its own.
        /// </summary>
        public string GroupMain { get; set; } = string.Empty;

        public OpenConnectionMode OpenConnectionMode { get; set; }
    }

    /// <summary>
    /// How a macro run against a play list reaches its entries.
    /// </summary>
    public enum MacroExecutionMode
    {
        Sequential,
        Parallel
    }
}
