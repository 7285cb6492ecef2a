using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The XML document of a data-source definition export: one or more data sources with their
    /// settings (the run-time state of each source is not serialised).
    /// </summary>
    [XmlRoot("DataSourceExporter")]
    public class DataSourceExporter
    {
        /// <summary>
        /// The sources being written; filled by the exporter.
        /// </summary>
        [XmlIgnore]
        public List<BaseConnectionDataSource> DataSourceList { get; } = new List<BaseConnectionDataSource>();

        /// <summary>
        /// The serialised form of <see cref="DataSourceList"/>. Every concrete kind is listed, or
        /// XmlSerializer could not write or read it.
        /// </summary>
        [XmlArrayItem(typeof(DaldevelOnlineDriveConnectionDataSource))]
        [XmlArrayItem(typeof(DropBoxConnectionDataSource))]
        [XmlArrayItem(typeof(FtpConnectionDataSource))]
        [XmlArrayItem(typeof(GoogleDriveConnectionDataSource))]
        [XmlArrayItem(typeof(MariaDBConnectionDataSource))]
        [XmlArrayItem(typeof(MySQLConnectionDataSource))]
        [XmlArrayItem(typeof(RDMOConnectionDataSource))]
        [XmlArrayItem(typeof(RDMSConnectionDataSource))]
        [XmlArrayItem(typeof(S3ConnectionDataSource))]
        [XmlArrayItem(typeof(SFTPConnectionDataSource))]
        [XmlArrayItem(typeof(SQLServerConnectionDataSource))]
        [XmlArrayItem(typeof(SQLiteConnectionDataSource))]
        [XmlArrayItem(typeof(WebDavConnectionDataSource))]
        [XmlArrayItem(typeof(XmlConnectionDataSource))]
        [XmlArrayItem(typeof(HubConnectionDataSource))]
        [XmlArrayItem(typeof(HubPersonalConnectionDataSource))]
        public BaseConnectionDataSource[] DataSources
        {
            get => DataSourceList.ToArray();
            set
            {
                DataSourceList.Clear();
                DataSourceList.AddRange(value ?? Array.Empty<BaseConnectionDataSource>());
            }
        }
    }
}
