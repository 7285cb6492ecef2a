using System.Xml.Serialization;

using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// A source kept by the vendor's online service, reached by signing in to an account. This
    /// program has no access to that service: signing in is refused, so the source is never
    /// signed in nor ready.
    /// </summary>
    [Serializable]
    public abstract class OnlineConnectionDataSource : RemoteConnectionDataSource, ICloudDataSource
    {
        /// <summary>Sign in with the account set in the options rather than this source's own.</summary>
        public bool UseDefaultDaldevelOnlineCredentials { get; set; }

        [XmlIgnore]
        public bool RequiresCloudAuthentication => true;

        [XmlIgnore]
        public string Server => Host;

        [XmlIgnore]
        public override bool IsLogged => false;

        public void Login()
        {
            throw new InvalidOperationException(string.Format("Signing in to the online service of the data source {0} is not available.", Name));
        }
    }
}
