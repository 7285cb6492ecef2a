using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>Entries in a Microsoft SQL Server database (settings only).</summary>
    [Serializable]
    public class SQLServerConnectionDataSource : DatabaseServerConnectionDataSource
    {
        /// <summary>Sign in with the device user's Windows account instead of UserName/Password.</summary>
        public bool IntegratedSecurity { get; set; }

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.SQLServer;

        [XmlIgnore]
        protected override int DefaultPort => 1433;
    }
}
