/*
 * Opens web links from the app, usually after tagging them with campaign tracking parameters.
 * CreateUrl builds the tagged link, OpenUrl tags a link and then navigates, and OpenUrlNoTracking
 * navigates without adding tracking parameters. Both open paths go through NavigateToUrl, which
 * hands the link to whichever installed app handles a view intent. Failures to navigate are logged
 * and shown to the user as an error message.
 */
using Android.OS;
using Android.Webkit;
using Android.Widget;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Resources;
using Daldevel.Utils.Android;
using System;
using Android.Content;
using Android.Net;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class TrackingManager
	{
        /// <summary>
        /// These values are meant for the campaign argument of CreateUrl and OpenUrl;
        /// CampaignDefault is used when the argument is null.
        /// </summary>
        public static readonly String CampaignAbout = "about";
        public static readonly String CampaignCheckUpdate = "update";
        public static readonly String CampaignCloud = "cloud";
        public static readonly String CampaignDefault = "default";
        public static readonly String CampaignDVLS = "dvls";
        public static readonly String CampaignEnterpriseOnly = "enterpriseonly";
        public static readonly String CampaignHelp = "help";
        public static readonly String CampaignInfo = "info";
        public static readonly String CampaignRegistration = "registration";
        public static readonly String CampaignSessionAddOnManager = "addonmanager";
        public static readonly String CampaignSessionScriptToolManager = "sessionscripttoolmanager";
        public static readonly String CampaignTrial = "trial";
        public static readonly string TrackingInApp = "rdm-in-app-browser";

        private static WebView webBrowser;
        /// <summary>
        /// Created lazily on first access, bound to the current fragment activity, with a plain
        /// WebViewClient.
        /// </summary>
        private static WebView WebBrowser
        {
            get
            {
                if (webBrowser == null)
                {
                    webBrowser = new WebView(ApplicationUtils.CurrentFragmentActivity);
                    webBrowser.SetWebViewClient(new WebViewClient());
                }
                return webBrowser;
            }
        }

	    public static string CreateUrl(string url, string campaign, string trackingCode = null)
        {
            if (campaign == null)
            {
                campaign = CampaignDefault;
            }

            string realUrl = url;
            string anchor = string.Empty;

            // The part after '#' is cut off and added back at the very end, so the tracking query
            // comes before the fragment.
            if (url.Contains("#"))
            {
                string[] args = url.Split(new string[] { "#" }, StringSplitOptions.None);
                realUrl = args[0];
                anchor = "#" + args[1];
            }

            if (string.IsNullOrEmpty(trackingCode))
            {
                // A null or empty code falls back to the application descriptor's tracking code.
                trackingCode = ApplicationManager.Descriptor.TrackingCode;
            }

            // Uses '&' when the link already has a query, and otherwise starts one with '?'.
            if (realUrl.Contains("?"))
            {
                realUrl += "&";
            }
            else
            {
                realUrl += "?";
            }

            // Example: "site/page?b=1#top" with a null campaign and code "t" gives
            // "site/page?b=1&utm_source=t&utm_medium=native&utm_campaign=default#top".
            return $"{realUrl}utm_source={trackingCode}&utm_medium=native&utm_campaign={campaign}{anchor}";
        }

        public static void OpenUrl(string url, string campaign = null)
        {
            // Null or empty URLs are ignored without a message.
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            url = CreateUrl(url, campaign);

            try
            {
                NavigateToUrl(url);
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);

                UIService.ShowErrorMessage(MsgResources.UnableToOpenTheUrl + url, false);
            }
        }

        public static void OpenUrlNoTracking(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }

            // Same error handling as OpenUrl, but no tracking parameters are added to the link.
            try
            {
                NavigateToUrl(url);
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);

                UIService.ShowErrorMessage(MsgResources.UnableToOpenTheUrl + url, false);
            }
        }

        private static void NavigateToUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }

            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("jump://", StringComparison.OrdinalIgnoreCase))
            {
                url = "http://" + url;
            }

            var uri = Android.Net.Uri.Parse(url);
            var intent = new Intent(Intent.ActionView, uri);

            var activity = ApplicationUtils.CurrentFragmentActivity;

            // The activity is started only when some installed app resolves the view intent.
            if (activity?.PackageManager != null && intent.ResolveActivity(activity.PackageManager) != null)
            {
                activity.StartActivity(intent);
            }
            else
            {
                UIUtils.ShowToast(activity, string.Format(MsgResources.NoApplicationAvailableForX, uri?.ToString()?.Split(':')[0]), ToastLength.Long);
            }
        }
    }
}
