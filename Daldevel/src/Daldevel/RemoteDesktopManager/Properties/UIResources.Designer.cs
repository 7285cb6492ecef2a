using System.Globalization;
using System.Resources;

namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// Interface texts: labels, captions and column titles.
    /// Strongly typed access to UIResources.resx: each property reads its key for
    /// <see cref="Culture"/>, or for the current UI culture when Culture is null.
    /// </summary>
    public static class UIResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager => resourceManager ??= new ResourceManager("Daldevel.RemoteDesktopManager.Properties.UIResources", typeof(UIResources).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string butOk => ResourceManager.GetString(nameof(butOk), Culture);
        public static string gbLogicalDrives => ResourceManager.GetString(nameof(gbLogicalDrives), Culture);
        public static string gbPointingDevice => ResourceManager.GetString(nameof(gbPointingDevice), Culture);
        public static string gbSelectRDPDrives_DevicesThatIPlugInLater => ResourceManager.GetString(nameof(gbSelectRDPDrives_DevicesThatIPlugInLater), Culture);
        public static string gbSelectRDPDrives_DiskDrives => ResourceManager.GetString(nameof(gbSelectRDPDrives_DiskDrives), Culture);
        public static string gbSelectRDPDrives_PlugAndPlayDevices => ResourceManager.GetString(nameof(gbSelectRDPDrives_PlugAndPlayDevices), Culture);
        public static string gbSound => ResourceManager.GetString(nameof(gbSound), Culture);
        public static string lblAddress => ResourceManager.GetString(nameof(lblAddress), Culture);
        public static string lblApplicationIsReady => ResourceManager.GetString(nameof(lblApplicationIsReady), Culture);
        public static string lblAuthorizedByX => ResourceManager.GetString(nameof(lblAuthorizedByX), Culture);
        public static string lblBadKey => ResourceManager.GetString(nameof(lblBadKey), Culture);
        public static string lblBios => ResourceManager.GetString(nameof(lblBios), Culture);
        public static string lblBlade => ResourceManager.GetString(nameof(lblBlade), Culture);
        public static string lblBladeDetails => ResourceManager.GetString(nameof(lblBladeDetails), Culture);
        public static string lblBytes => ResourceManager.GetString(nameof(lblBytes), Culture);
        public static string lblCancel => ResourceManager.GetString(nameof(lblCancel), Culture);
        public static string lblCheckedOut => ResourceManager.GetString(nameof(lblCheckedOut), Culture);
        public static string lblCheckedOutByX => ResourceManager.GetString(nameof(lblCheckedOutByX), Culture);
        public static string lblClearClipboardDelay => ResourceManager.GetString(nameof(lblClearClipboardDelay), Culture);
        public static string lblClipboardCopyMethod => ResourceManager.GetString(nameof(lblClipboardCopyMethod), Culture);
        public static string lblComment => ResourceManager.GetString(nameof(lblComment), Culture);
        public static string lblConfigure => ResourceManager.GetString(nameof(lblConfigure), Culture);
        public static string lblCreatedBy => ResourceManager.GetString(nameof(lblCreatedBy), Culture);
        public static string lblCreatedOn => ResourceManager.GetString(nameof(lblCreatedOn), Culture);
        public static string lblCredentialCopyOptions => ResourceManager.GetString(nameof(lblCredentialCopyOptions), Culture);
        public static string lblCustomFieldTitle1 => ResourceManager.GetString(nameof(lblCustomFieldTitle1), Culture);
        public static string lblCustomFieldTitle2 => ResourceManager.GetString(nameof(lblCustomFieldTitle2), Culture);
        public static string lblCustomFieldTitle3 => ResourceManager.GetString(nameof(lblCustomFieldTitle3), Culture);
        public static string lblCustomFieldTitle4 => ResourceManager.GetString(nameof(lblCustomFieldTitle4), Culture);
        public static string lblCustomFieldTitle5 => ResourceManager.GetString(nameof(lblCustomFieldTitle5), Culture);
        public static string lblCustomFieldTitleX => ResourceManager.GetString(nameof(lblCustomFieldTitleX), Culture);
        public static string lblDayLowercase => ResourceManager.GetString(nameof(lblDayLowercase), Culture);
        public static string lblDecryptionErrorMaybeBadCipher => ResourceManager.GetString(nameof(lblDecryptionErrorMaybeBadCipher), Culture);
        public static string lblDecryptionErrorMaybeBadKey => ResourceManager.GetString(nameof(lblDecryptionErrorMaybeBadKey), Culture);
        public static string lblDefaultTemplate => ResourceManager.GetString(nameof(lblDefaultTemplate), Culture);
        public static string lblDescription => ResourceManager.GetString(nameof(lblDescription), Culture);
        public static string lblDetails => ResourceManager.GetString(nameof(lblDetails), Culture);
        public static string lblDevice => ResourceManager.GetString(nameof(lblDevice), Culture);
        public static string lblDisabled => ResourceManager.GetString(nameof(lblDisabled), Culture);
        public static string lblDomain => ResourceManager.GetString(nameof(lblDomain), Culture);
        public static string lblDontShowAgain => ResourceManager.GetString(nameof(lblDontShowAgain), Culture);
        public static string lblDotNetVersion => ResourceManager.GetString(nameof(lblDotNetVersion), Culture);
        public static string lblEmail => ResourceManager.GetString(nameof(lblEmail), Culture);
        public static string lblEnterPassword => ResourceManager.GetString(nameof(lblEnterPassword), Culture);
        public static string lblEntriesCountLabel => ResourceManager.GetString(nameof(lblEntriesCountLabel), Culture);
        public static string lblEntryCountLabel => ResourceManager.GetString(nameof(lblEntryCountLabel), Culture);
        public static string lblExpirationDate => ResourceManager.GetString(nameof(lblExpirationDate), Culture);
        public static string lblFixComments => ResourceManager.GetString(nameof(lblFixComments), Culture);
        public static string lblFixStatus => ResourceManager.GetString(nameof(lblFixStatus), Culture);
        public static string lblFloor => ResourceManager.GetString(nameof(lblFloor), Culture);
        public static string lblFolder => ResourceManager.GetString(nameof(lblFolder), Culture);
        public static string lblGB => ResourceManager.GetString(nameof(lblGB), Culture);
        public static string lblHelpLink => ResourceManager.GetString(nameof(lblHelpLink), Culture);
        public static string lblHelpTelephone => ResourceManager.GetString(nameof(lblHelpTelephone), Culture);
        public static string lblHourLowercase => ResourceManager.GetString(nameof(lblHourLowercase), Culture);
        public static string lblInformationAbout => ResourceManager.GetString(nameof(lblInformationAbout), Culture);
        public static string lblInstallDate => ResourceManager.GetString(nameof(lblInstallDate), Culture);
        public static string lblInstallLocation => ResourceManager.GetString(nameof(lblInstallLocation), Culture);
        public static string lblInvalidKeySizeSpecified => ResourceManager.GetString(nameof(lblInvalidKeySizeSpecified), Culture);
        public static string lblInvalidPassword => ResourceManager.GetString(nameof(lblInvalidPassword), Culture);
        public static string lblKB => ResourceManager.GetString(nameof(lblKB), Culture);
        public static string lblKey => ResourceManager.GetString(nameof(lblKey), Culture);
        public static string lblKeyboard => ResourceManager.GetString(nameof(lblKeyboard), Culture);
        public static string lblKeywords => ResourceManager.GetString(nameof(lblKeywords), Culture);
        public static string lblLastPassCredentialsRedirection => ResourceManager.GetString(nameof(lblLastPassCredentialsRedirection), Culture);
        public static string lblLastSuccessfulHeartbeat => ResourceManager.GetString(nameof(lblLastSuccessfulHeartbeat), Culture);
        public static string lblLocalAccounts => ResourceManager.GetString(nameof(lblLocalAccounts), Culture);
        public static string lblLocalPackage => ResourceManager.GetString(nameof(lblLocalPackage), Culture);
        public static string lblMB => ResourceManager.GetString(nameof(lblMB), Culture);
        public static string lblMemory => ResourceManager.GetString(nameof(lblMemory), Culture);
        public static string lblMemoryUsageValue => ResourceManager.GetString(nameof(lblMemoryUsageValue), Culture);
        public static string lblMinLowercase => ResourceManager.GetString(nameof(lblMinLowercase), Culture);
        public static string lblModifiedBy => ResourceManager.GetString(nameof(lblModifiedBy), Culture);
        public static string lblModifiedOn => ResourceManager.GetString(nameof(lblModifiedOn), Culture);
        public static string lblMonitors => ResourceManager.GetString(nameof(lblMonitors), Culture);
        public static string lblMotherboard => ResourceManager.GetString(nameof(lblMotherboard), Culture);
        public static string lblName => ResourceManager.GetString(nameof(lblName), Culture);
        public static string lblNetworkAdapters => ResourceManager.GetString(nameof(lblNetworkAdapters), Culture);
        public static string lblNo => ResourceManager.GetString(nameof(lblNo), Culture);
        public static string lblNoDataToDisplay => ResourceManager.GetString(nameof(lblNoDataToDisplay), Culture);
        public static string lblOS => ResourceManager.GetString(nameof(lblOS), Culture);
        public static string lblOther => ResourceManager.GetString(nameof(lblOther), Culture);
        public static string lblOutOfSync => ResourceManager.GetString(nameof(lblOutOfSync), Culture);
        public static string lblOwner => ResourceManager.GetString(nameof(lblOwner), Culture);
        public static string lblPassword => ResourceManager.GetString(nameof(lblPassword), Culture);
        public static string lblPlatform => ResourceManager.GetString(nameof(lblPlatform), Culture);
        public static string lblPleaseDontSpecifyExecutableName => ResourceManager.GetString(nameof(lblPleaseDontSpecifyExecutableName), Culture);
        public static string lblPleaseEnterThePassword => ResourceManager.GetString(nameof(lblPleaseEnterThePassword), Culture);
        public static string lblPrinters => ResourceManager.GetString(nameof(lblPrinters), Culture);
        public static string lblProcessor => ResourceManager.GetString(nameof(lblProcessor), Culture);
        public static string lblProgress => ResourceManager.GetString(nameof(lblProgress), Culture);
        public static string lblProvider => ResourceManager.GetString(nameof(lblProvider), Culture);
        public static string lblRack => ResourceManager.GetString(nameof(lblRack), Culture);
        public static string lblRackUnit => ResourceManager.GetString(nameof(lblRackUnit), Culture);
        public static string lblRegistrationCompany => ResourceManager.GetString(nameof(lblRegistrationCompany), Culture);
        public static string lblRegistrationOwner => ResourceManager.GetString(nameof(lblRegistrationOwner), Culture);
        public static string lblResource => ResourceManager.GetString(nameof(lblResource), Culture);
        public static string lblRetry => ResourceManager.GetString(nameof(lblRetry), Culture);
        public static string lblRoom => ResourceManager.GetString(nameof(lblRoom), Culture);
        public static string lblRunningSinceValue => ResourceManager.GetString(nameof(lblRunningSinceValue), Culture);
        public static string lblSecLowercase => ResourceManager.GetString(nameof(lblSecLowercase), Culture);
        public static string lblServicePackInEffect => ResourceManager.GetString(nameof(lblServicePackInEffect), Culture);
        public static string lblShares => ResourceManager.GetString(nameof(lblShares), Culture);
        public static string lblShowProducts => ResourceManager.GetString(nameof(lblShowProducts), Culture);
        public static string lblShowSystemInformation => ResourceManager.GetString(nameof(lblShowSystemInformation), Culture);
        public static string lblShowWindowsHotFixes => ResourceManager.GetString(nameof(lblShowWindowsHotFixes), Culture);
        public static string lblSite => ResourceManager.GetString(nameof(lblSite), Culture);
        public static string lblSkip => ResourceManager.GetString(nameof(lblSkip), Culture);
        public static string lblSkipAll => ResourceManager.GetString(nameof(lblSkipAll), Culture);
        public static string lblSKUNumber => ResourceManager.GetString(nameof(lblSKUNumber), Culture);
        public static string lblTicketNumber => ResourceManager.GetString(nameof(lblTicketNumber), Culture);
        public static string lblTimeZone => ResourceManager.GetString(nameof(lblTimeZone), Culture);
        public static string lblUnableToFindApplication => ResourceManager.GetString(nameof(lblUnableToFindApplication), Culture);
        public static string lblUnableToFindApplicationWithDefaultConfiguration => ResourceManager.GetString(nameof(lblUnableToFindApplicationWithDefaultConfiguration), Culture);
        public static string lblUnknown => ResourceManager.GetString(nameof(lblUnknown), Culture);
        public static string lblUnsealEntry => ResourceManager.GetString(nameof(lblUnsealEntry), Culture);
        public static string lblUpdateInformation => ResourceManager.GetString(nameof(lblUpdateInformation), Culture);
        public static string lblValue => ResourceManager.GetString(nameof(lblValue), Culture);
        public static string lblVault => ResourceManager.GetString(nameof(lblVault), Culture);
        public static string lblVendor => ResourceManager.GetString(nameof(lblVendor), Culture);
        public static string lblVersion => ResourceManager.GetString(nameof(lblVersion), Culture);
        public static string lblVideo => ResourceManager.GetString(nameof(lblVideo), Culture);
        public static string lblWebsite => ResourceManager.GetString(nameof(lblWebsite), Culture);
        public static string lblWindowsHotfixs => ResourceManager.GetString(nameof(lblWindowsHotfixs), Culture);
        public static string lblWMIHelperGetRemoteSystemInformationHtmlDetails => ResourceManager.GetString(nameof(lblWMIHelperGetRemoteSystemInformationHtmlDetails), Culture);
        public static string lblXofYZ => ResourceManager.GetString(nameof(lblXofYZ), Culture);
        public static string lblYes => ResourceManager.GetString(nameof(lblYes), Culture);
        public static string lblYouHaveTheRightToExecuteThisEntryUntilX => ResourceManager.GetString(nameof(lblYouHaveTheRightToExecuteThisEntryUntilX), Culture);
        public static string lblYouHaveTheRightToUseThisEntryUntilX => ResourceManager.GetString(nameof(lblYouHaveTheRightToUseThisEntryUntilX), Culture);
        public static string lblYouHaveTheRightToViewThisEntrysCredentialsUntilX => ResourceManager.GetString(nameof(lblYouHaveTheRightToViewThisEntrysCredentialsUntilX), Culture);
        public static string lblYouHaveTheXPermissionSetOnThisEntryUntilY => ResourceManager.GetString(nameof(lblYouHaveTheXPermissionSetOnThisEntryUntilY), Culture);
    }
}
