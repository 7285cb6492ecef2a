using System.ComponentModel;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The settings that change as the application is used (history, opened nodes, ignored
    /// messages, device IDs), kept in the .ext file apart from the main settings.
    /// </summary>
    [Serializable]
    public class OptionExtension
    {
        private string httpBrowserLinkerApplicationKey;

        [DefaultValue(null)]
        public string ConnectionLocalOverrides { get; set; }

        public List<ConnectionEventHash> EventHash { get; set; } = new List<ConnectionEventHash>();

        /// <summary>
        /// The key the browser extension linker identifies this application with. A new key is
        /// made on the first read, and kept with the next save of the file.
        /// </summary>
        public string HttpBrowserLinkerApplicationKey
        {
            get
            {
                if (string.IsNullOrEmpty(httpBrowserLinkerApplicationKey))
                {
                    httpBrowserLinkerApplicationKey = Guid.NewGuid().ToString("N");
                }

                return httpBrowserLinkerApplicationKey;
            }
            set => httpBrowserLinkerApplicationKey = value;
        }

        public List<IgnoredSystemMessageInfo> IgnoredSystemMessageList { get; set; } = new List<IgnoredSystemMessageInfo>();

        /// <summary>
        /// The IDs of the expanded tree nodes, per data source ID, restored on the next start.
        /// </summary>
        public SerializableDictionary<string, List<string>> OpenedNodeListByDataSource { get; set; } = new SerializableDictionary<string, List<string>>();

        /// <summary>
        /// Quick-connect history, newest first (QuickConnectManager keeps at most
        /// QuickConnectMaxItem entries).
        /// </summary>
        public List<string> QuickConnect { get; set; } = new List<string>();

        [DefaultValue(default(HostValue))]
        public HostValue SelectHostByOptionMac { get; set; }

        [DefaultValue(null)]
        public string StickyPasswordDeviceID { get; set; }
    }
}
