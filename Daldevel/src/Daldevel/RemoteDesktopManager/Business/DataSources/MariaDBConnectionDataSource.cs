using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>Entries in a MariaDB database, which speaks the protocol and SQL of MySQL.</summary>
    [Serializable]
    public class MariaDBConnectionDataSource : MySQLConnectionDataSource
    {
        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.MariaDB;
    }
}
