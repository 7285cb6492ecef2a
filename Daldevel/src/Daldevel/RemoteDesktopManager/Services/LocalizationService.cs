/*
 * Exposes culture, date-format and localized-text lookups through ILocalizationService, mostly by
 * forwarding to the static LocalizationManager and its Resources object. A few members compute
 * their value here instead: the language checks read CultureInfo.CurrentCulture, and the
 * unknown-creator label comes from UIResources.
 */
using Android.Locations;
using Android.Runtime;
using System;
using System.Globalization;
using System.Resources;
using Android.Content;
using Android.Content.Res;
using Daldevel.RemoteDesktopManager.Localizations;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Handle localized string management
    /// </summary>
    public class LocalizationService : ILocalizationService
    {
        public string CreatedByUnknown => UIResources.lblUnknown;

        public string CurrentDateFormat => LocalizationManager.CurrentDateFormat;

        public string CurrentDateTimeFormat => LocalizationManager.CurrentDateTimeFormat;

        public CultureInfo InitialCultureInfo => LocalizationManager.InitialCultureInfo;

        /// <summary>
        /// Case-insensitive match on the two-letter code, so any French culture counts: fr-FR and
        /// fr-CA both give "fr" and return true.
        /// </summary>
        public bool IsFrench => TwoLetterISOLanguageName.Equals("fr", StringComparison.OrdinalIgnoreCase);

        public CultureInfo OriginalCultureInfo => LocalizationManager.OriginalCultureInfo;

        public string ServiceName => "LocalizationService";

        public LocalizationSource Source => LocalizationManager.Source;

        public CultureInfo TreeViewCultureInfo => LocalizationManager.TreeViewCultureInfo;

        /// <summary>
        /// Evaluated from CultureInfo.CurrentCulture on every access, so it follows the current
        /// thread's culture rather than the cultures the manager stores.
        /// </summary>
        public string TwoLetterISOLanguageName => CultureInfo.CurrentCulture.TwoLetterISOLanguageName;

        /// <summary>
        /// These four messages are read from LocalizationManager.Resources on each access, so they
        /// change whenever that resource object changes.
        /// </summary>
        public string UnableToConnectSonicWallVPN => LocalizationManager.Resources.UnableToConnectSonicWallVPN;
        
        public string UnableToDisconnectSonicWallVPN => LocalizationManager.Resources.UnableToDisconnectSonicWallVPN;
        
        public string UnableToOpenCommunicationSessionContinue => LocalizationManager.Resources.UnableToOpenCommunicationSessionContinue;
        
        public string UnableToOpenVPNContinue => LocalizationManager.Resources.UnableToOpenVPNContinue;

        public CultureInfo CreateCultureInfo(string language)
        {
           return LocalizationManager.CreateCultureInfo(language);
        }

        public string GetBusinessTextFromName(string name)
        {
           return LocalizationManager.GetBusinessTextFromName(name);
        }

        public string GetEnumText<T>(T enumValue)
        {
            return LocalizationManager.GetEnumText(enumValue);
        }

        /// <summary>
        /// allowNull defaults to false and is forwarded; the manager decides what a missing name
        /// produces in either case.
        /// </summary>
        public string GetUIText(string name, bool allowNull = false)
        {
            return LocalizationManager.GetUIText(name, allowNull);
        }

        public string GetYesNo(bool value)
        {
            return LocalizationManager.GetYesNo(value);
        }
    }
}
