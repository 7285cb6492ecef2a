/*
 * Declares the localization contract that is resolved from the service container. It exposes the
 * current date formats and several CultureInfo values: initial, original and tree-view. It also
 * exposes the language source and a set of fixed message strings. Methods create a culture from a
 * language string and look up business text, UI text, enum text and yes/no text.
 */
using System;
using System.Globalization;
using System.Resources;
using Daldevel.RemoteDesktopManager.Localizations;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="LocalizationService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface ILocalizationService : IService
    {
        string CreatedByUnknown { get; }
        string CurrentDateFormat { get; }
        string CurrentDateTimeFormat { get; }
        /// <summary>
        /// Three separate CultureInfo values are kept: initial, original and tree-view.
        /// </summary>
        CultureInfo InitialCultureInfo { get; }
        bool IsFrench { get; }
        CultureInfo OriginalCultureInfo { get; }
        LocalizationSource Source { get; }
        CultureInfo TreeViewCultureInfo { get; }
        string TwoLetterISOLanguageName { get; }
        string UnableToConnectSonicWallVPN { get; }
        string UnableToDisconnectSonicWallVPN { get; }
        string UnableToOpenCommunicationSessionContinue { get; }
        string UnableToOpenVPNContinue { get; }
        CultureInfo CreateCultureInfo(string language);
        string GetBusinessTextFromName(string name);
        /// <summary>
        /// T has no constraint, so the signature accepts any type of value.
        /// </summary>
        string GetEnumText<T>(T enumValue);
        /// <summary>
        /// allowNull defaults to false.
        /// </summary>
        string GetUIText(string name, bool allowNull = false);
        string GetYesNo(bool value);
    }
}
