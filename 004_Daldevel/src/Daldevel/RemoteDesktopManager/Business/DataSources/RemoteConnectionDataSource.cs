using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A data source on another machine or a cloud service. This program holds its settings only:
    /// unless the kind brings its own client (the server, RDMSConnectionDataSource), it never
    /// becomes ready and its entries cannot be read.
    /// </summary>
    [Serializable]
    public abstract class RemoteConnectionDataSource : BaseConnectionDataSource
    {
        public string Host { get; set; } = string.Empty;

        public int Port { get; set; }

        public string UserName { get; set; } = string.Empty;

        /// <summary>The port used when none is set.</summary>
        [XmlIgnore]
        protected virtual int DefaultPort => 0;

        [XmlIgnore]
        public override bool IsReady => false;

        public override void SetDefaultSettings()
        {
            Port = DefaultPort;
        }
    }

    /// <summary>A file of entries kept on a remote file service (folder and file name).</summary>
    [Serializable]
    public abstract class RemoteFileConnectionDataSource : RemoteConnectionDataSource
    {
        public string Directory { get; set; } = string.Empty;

        public string FileName { get; set; } = string.Empty;
    }
}
