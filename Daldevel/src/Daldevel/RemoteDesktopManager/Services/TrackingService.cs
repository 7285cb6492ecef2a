/*
 * Forwards URL opening and campaign-name lookups to the static TrackingManager, holding no state
 * itself, so every instance reads the same values.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TrackingService : ITrackingService
    {
        /// <summary>
        /// A separate entry point from OpenUrl, so callers choose between this one and the tracked
        /// overloads by which method they call.
        /// </summary>
        public void OpenUrlNoTracking(string url)
        {
            TrackingManager.OpenUrlNoTracking(url);
        }

        /// <summary>
        /// Each campaign property is read from TrackingManager on every access and is never cached
        /// here.
        /// </summary>
        public string CampaignAbout => TrackingManager.CampaignAbout;

        public string CampaignCheckUpdate => TrackingManager.CampaignCheckUpdate;

        public string CampaignDefault => TrackingManager.CampaignDefault;

        public string CampaignEnterpriseOnly => TrackingManager.CampaignEnterpriseOnly;

        public string CampaignHelp => TrackingManager.CampaignHelp;

        public string CampaignInfo => TrackingManager.CampaignInfo;

        public string CampaignCloud => TrackingManager.CampaignCloud;

        public string CampaignDVLS => TrackingManager.CampaignDVLS;

        public string CampaignRegistration => TrackingManager.CampaignRegistration;

        public string CampaignSessionAddOnManager => TrackingManager.CampaignSessionAddOnManager;

        public string CampaignSessionScriptToolManager => TrackingManager.CampaignSessionScriptToolManager;

        public string ServiceName => "TrackingService";

        public void OpenUrl(string url)
        {
            TrackingManager.OpenUrl(url);
        }

        /// <summary>
        /// This overload lets the caller name a campaign, usually one of the Campaign properties
        /// above.
        /// </summary>
        public void OpenUrl(string url, string campaign)
        {
            TrackingManager.OpenUrl(url, campaign);
        }
    }
}
