using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>Entries in a MySQL database (settings only).</summary>
    [Serializable]
    public class MySQLConnectionDataSource : DatabaseServerConnectionDataSource
    {
        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.MySQL;

        [XmlIgnore]
        protected override int DefaultPort => 3306;
    }
}
