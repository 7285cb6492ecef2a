using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>Entries in a MariaDB database (settings only).</summary>
    [Serializable]
    public class MariaDBConnectionDataSource : DatabaseServerConnectionDataSource
    {
        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.MariaDB;

        [XmlIgnore]
        protected override int DefaultPort => 3306;
    }
}
