using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>A file of entries in an Amazon S3 bucket (settings only).</summary>
    [Serializable]
    public class S3ConnectionDataSource : RemoteFileConnectionDataSource
    {
        public string BucketName { get; set; } = string.Empty;

        public string Region { get; set; } = string.Empty;

        public string AccessKey { get; set; } = string.Empty;

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.AmazonS3;
    }
}
