using System.Xml.Serialization;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A file of entries in an Amazon S3 bucket, the object keyed by the folder and the file
    /// name, signed with the access key and the source's password as its secret. The service is
    /// the region's unless Host names another address (an S3-compatible service).
    /// </summary>
    [Serializable]
    public class S3ConnectionDataSource : RemoteFileConnectionDataSource
    {
        public string BucketName { get; set; } = string.Empty;

        public string Region { get; set; } = string.Empty;

        public string AccessKey { get; set; } = string.Empty;

        [XmlIgnore]
        public override DataSourceType DataSourceType => DataSourceType.AmazonS3;

        [XmlIgnore]
        public override bool IsReady => base.IsReady && !string.IsNullOrWhiteSpace(BucketName) && !string.IsNullOrWhiteSpace(AccessKey) && (!string.IsNullOrWhiteSpace(Host) || !string.IsNullOrWhiteSpace(Region));

        private string Key => FilePath.TrimStart('/');

        protected override byte[] Download()
        {
            using AmazonS3Client client = Connect();
            try
            {
                using GetObjectResponse response = client.GetObjectAsync(BucketName, Key).GetAwaiter().GetResult();
                using var data = new MemoryStream();
                response.ResponseStream.CopyTo(data);
                return data.ToArray();
            }
            catch (AmazonS3Exception e) when (e.ErrorCode == "NoSuchKey")
            {
                return null;
            }
        }

        protected override void Upload(byte[] data)
        {
            using AmazonS3Client client = Connect();
            client.PutObjectAsync(new PutObjectRequest { BucketName = BucketName, Key = Key, InputStream = new MemoryStream(data) }).GetAwaiter().GetResult();
        }

        /// <summary>A client of the service at Host (https when it names no scheme, Port when it names no port), else of the region.</summary>
        private AmazonS3Client Connect()
        {
            var config = new AmazonS3Config();
            if (string.IsNullOrWhiteSpace(Host))
            {
                config.RegionEndpoint = RegionEndpoint.GetBySystemName(Region);
            }
            else
            {
                var uri = new UriBuilder(Host.Contains("://") ? Host : "https://" + Host);
                if (Port > 0 && !Host.Split("://")[^1].Split('/')[0].Contains(':'))
                {
                    uri.Port = Port;
                }

                config.ServiceURL = uri.Uri.AbsoluteUri;
                config.ForcePathStyle = true;
                if (!string.IsNullOrWhiteSpace(Region))
                {
                    config.AuthenticationRegion = Region;
                }
            }

            return new AmazonS3Client(new BasicAWSCredentials(AccessKey, Password), config);
        }
    }
}
