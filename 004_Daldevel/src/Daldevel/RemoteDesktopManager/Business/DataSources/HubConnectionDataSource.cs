using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Entries kept in the vendor's hosted vault service, for a team (business) or one person.
    /// Only its settings and capabilities are here; the hub client comes with its own issue.
    /// </summary>
    [Serializable]
    public class HubConnectionDataSource : RemoteConnectionDataSource
    {
        public HubConnectionDataSource()
        {
        }

        /// <param name="isHubPersonal">True for the personal kind (the target of the personal-hub migration).</param>
        public HubConnectionDataSource(bool isHubPersonal)
        {
            IsHubPersonal = isHubPersonal;
        }

        public bool IsHubPersonal { get; set; }

        [XmlIgnore]
        public override DataSourceType DataSourceType => IsHubPersonal ? DataSourceType.HUBPERSONAL : DataSourceType.HUB;

        [XmlIgnore]
        public override bool IsAdvancedDataSource => !IsHubPersonal;

        [XmlIgnore]
        public override bool IsEnterpriseDataSource => !IsHubPersonal;

        [XmlIgnore]
        public override bool IsSharedTemplateSupported => true;

        [XmlIgnore]
        public override bool SupportPingOnline => true;

        [XmlIgnore]
        protected override int DefaultPort => 443;
    }
}
