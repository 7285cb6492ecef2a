/*
 * Declares URL opening with and without a campaign, and a set of named read-only campaign strings
 * that callers can read.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="TrackingService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ITrackingService : IService
    {
        /// <summary>
        /// This sits apart from the two OpenUrl overloads. The second of those takes an extra
        /// campaign string, the same type as the Campaign properties below.
        /// </summary>
        void OpenUrlNoTracking(string url);
        string CampaignAbout { get; }
        string CampaignCheckUpdate { get; }
        string CampaignDefault { get; }
        string CampaignEnterpriseOnly { get; }
        string CampaignHelp { get; }
        string CampaignInfo { get; }
        string CampaignCloud { get; }
        string CampaignDVLS { get; }
        string CampaignRegistration { get; }
        string CampaignSessionAddOnManager { get; }
        string CampaignSessionScriptToolManager { get; }
        void OpenUrl(string url);
        void OpenUrl(string url, string campaign);
    }
}
