/*
 * Turns language codes into specific CultureInfo objects, builds a cached list of offered
 * languages, and applies a chosen culture to the current thread. CreateCultureInfo is the single
 * conversion point. LoadHarcodedLanguageInfos calls it for each offered code to get an English
 * display name, and SetLanguage calls it before changing the thread cultures. The language list
 * lives in a static field that is filled once and then reused. InitialCultureInfo keeps the
 * culture from the first SetLanguage call while it is still null.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

namespace Client.Helpers
{
    public static class LocalizationHelper
    {
        /// <summary>
        /// Stays null until LoadHarcodedLanguageInfos runs; after that the same list instance is
        /// returned and never rebuilt.
        /// </summary>
        private static List<LocalizationManager.LanguageInfo> hardcodedLanguageInfos;

        /// <summary>
        /// Avoid using this property. It's not thread safe.
        /// </summary>
        public static List<LocalizationManager.LanguageInfo> HardcodedLanguageInfos
        {
            get
            {
                if (hardcodedLanguageInfos == null)
                    LocalizationHelper.LoadHarcodedLanguageInfos();

                return hardcodedLanguageInfos;
            }
        }

        /// <summary>
        /// SetLanguage assigns this only while it is null, so it keeps the first culture applied;
        /// the public setter can still replace it.
        /// </summary>
        public static CultureInfo InitialCultureInfo
        {
            get;
            set;
        }

        public static bool SupportLocalization
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Empty or null input gives en-US, and known short codes are matched case-insensitively to
        /// fixed cultures (for example "fr" gives fr-CA, and "zh" or "zh-CHS" give zh-Hans). Any
        /// other name goes to the CultureInfo constructor, and any exception falls back to en-US.
        /// The explicit cases return zh-Hans as is even though it is a neutral culture, because
        /// only the default branch promotes neutral cultures.
        /// </summary>
        public static CultureInfo CreateCultureInfo(string language)
        {
            try
            {
                if (string.IsNullOrEmpty(language))
                    return new CultureInfo("en-US");


                switch (language.ToUpper())
                {
                    case "CS":
                        return new CultureInfo("cs-CZ", true);
                    case "DA":
                        return new CultureInfo("da-DK", true);
                    case "DE":
                        return new CultureInfo("de-DE", true);
                    case "ES":
                        return new CultureInfo("es-ES", true);
                    case "FR":
                        return new CultureInfo("fr-CA", true);
                    case "HE":
                        return new CultureInfo("he-IL", true);
                    case "HI":
                        return new CultureInfo("hi-IN", true);
                    case "HU":
                        return new CultureInfo("hu-HU", true);
                    case "IT":
                        return new CultureInfo("it-IT", true);
                    case "JA":
                        return new CultureInfo("ja-JP", true);
                    case "NL":
                        return new CultureInfo("nl-NL", true);
                    case "PL":
                        return new CultureInfo("pl-PL", true);
                    case "PT":
                        return new CultureInfo("pt-PT", true);
                    case "RU":
                        return new CultureInfo("ru-RU", true);
                    case "SV":
                        return new CultureInfo("sv-SE", true);
                    case "TR":
                        return new CultureInfo("tr-TR", true);
                    case "ZH":
                        return new CultureInfo("zh-Hans", true);
                    case "ZH-CHS":
                        return new CultureInfo("zh-Hans", true);
                    case "ZH-HANS":
                        return new CultureInfo("zh-Hans", true);
                    case "ZH-HANT":
                        return new CultureInfo("zh-Hant-TW", true);
                    case "ZH-HANT-TW":
                        return new CultureInfo("zh-Hant-TW", true);
                    default:
                        CultureInfo cultureInfo = new CultureInfo(language, true);
                        // we don't want to return neutral culture, we don't have any translation for those
                        if (!cultureInfo.IsNeutralCulture)
                            return cultureInfo;
                        // A neutral name such as "uk" is widened to its default specific culture,
                        // while an already specific name such as "pt-BR" returns at the check
                        // above.
                        return CultureInfo.CreateSpecificCulture(cultureInfo.Name);
                }
            }
            catch
            {
                // Names the runtime does not recognize throw CultureNotFoundException in the
                // constructor and land here.
                return new CultureInfo("en-US", true);
            }
        }

        /// <summary>
        /// Each stored entry keeps the short code from the array, not the resolved culture name.
        /// Its text is the English name of the culture CreateCultureInfo picks, so "fr" shows the
        /// fr-CA name. The early return makes repeated calls do nothing.
        /// </summary>
        public static void LoadHarcodedLanguageInfos()
        {
            if (hardcodedLanguageInfos != null)
                return;

            hardcodedLanguageInfos = new List<LocalizationManager.LanguageInfo>();

            string[] supportedCultures = new string[] { "cs", "de", "es", "fr", "hu", "it", "nb", "nl", "pl", "pt", "pt-BR", "ru", "sv", "tr", "uk", "zh-Hans", "zh-Hant-TW" };

            foreach (string supportedCulture in supportedCultures)
            {
                CultureInfo info = LocalizationHelper.CreateCultureInfo(supportedCulture);
                hardcodedLanguageInfos.Add(new LocalizationManager.LanguageInfo(info.EnglishName, supportedCulture, string.Empty));
            }

            // Ordinal comparison sorts by character code with no culture rules; English is
            // inserted only after sorting so it always stays at index 0.
            hardcodedLanguageInfos.Sort((a, b) => string.CompareOrdinal(a.Text, b.Text));
            hardcodedLanguageInfos.Insert(0, new LocalizationManager.LanguageInfo(@"English", @"en-US", string.Empty));
        }

        /// <summary>
        /// Affects only the calling thread, and both cultures are always set to the same
        /// CultureInfo.
        /// </summary>
        public static void SetLanguage(string language)
        {
            CultureInfo cultureInfo = CreateCultureInfo(language);
            if (InitialCultureInfo == null)
                InitialCultureInfo = cultureInfo;

            // Assignment is skipped only when both the formatting culture and the UI culture
            // already equal the target.
            if (!Equals(Thread.CurrentThread.CurrentCulture, cultureInfo) || !Equals(Thread.CurrentThread.CurrentUICulture, cultureInfo))
            {
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
            }
        }
    }
}
