using System.Globalization;
using System.Resources;

namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// Message texts: errors, warnings, questions and progress texts.
    /// Strongly typed access to MsgResources.resx: each property reads its key for
    /// <see cref="Culture"/>, or for the current UI culture when Culture is null.
    /// </summary>
    public static class MsgResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager => resourceManager ??= new ResourceManager("Daldevel.RemoteDesktopManager.Properties.MsgResources", typeof(MsgResources).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string AnErrorOccured => ResourceManager.GetString(nameof(AnErrorOccured), Culture);
        public static string AnUnexpectedErrorHasOccuredPleaseCheckTheExecutionLog => ResourceManager.GetString(nameof(AnUnexpectedErrorHasOccuredPleaseCheckTheExecutionLog), Culture);
        public static string ApplicationRequiredDotNetFrameworkX => ResourceManager.GetString(nameof(ApplicationRequiredDotNetFrameworkX), Culture);
        public static string CantDuplicateGroupWithTheSameName => ResourceManager.GetString(nameof(CantDuplicateGroupWithTheSameName), Culture);
        public static string CertificateValidationHostnameNotFoundForTypeX => ResourceManager.GetString(nameof(CertificateValidationHostnameNotFoundForTypeX), Culture);
        public static string ClosingCiscoVPNConnection => ResourceManager.GetString(nameof(ClosingCiscoVPNConnection), Culture);
        public static string ClosingSonicWallVPNConnection => ResourceManager.GetString(nameof(ClosingSonicWallVPNConnection), Culture);
        public static string ClosingVPNConnection => ResourceManager.GetString(nameof(ClosingVPNConnection), Culture);
        public static string CommandTimedOutBang => ResourceManager.GetString(nameof(CommandTimedOutBang), Culture);
        public static string ConfirmCloseVPN => ResourceManager.GetString(nameof(ConfirmCloseVPN), Culture);
        public static string ConnectingToRemoteDesktopManagerOnline => ResourceManager.GetString(nameof(ConnectingToRemoteDesktopManagerOnline), Culture);
        public static string ConnectionCannotOpenedCurrentConfiguration => ResourceManager.GetString(nameof(ConnectionCannotOpenedCurrentConfiguration), Culture);
        public static string ConnectionFailedDueToMismatchOfUsersDuringTheAuthenticationProcess => ResourceManager.GetString(nameof(ConnectionFailedDueToMismatchOfUsersDuringTheAuthenticationProcess), Culture);
        public static string CouldNotConnectCurrentUserToDVLS => ResourceManager.GetString(nameof(CouldNotConnectCurrentUserToDVLS), Culture);
        public static string CouldNotUnprotectContentUsingMasterKey => ResourceManager.GetString(nameof(CouldNotUnprotectContentUsingMasterKey), Culture);
        public static string DatabaseUpgradeSuccessful => ResourceManager.GetString(nameof(DatabaseUpgradeSuccessful), Culture);
        public static string DoYouWantToImportTheSessionInTheCurrentGroup => ResourceManager.GetString(nameof(DoYouWantToImportTheSessionInTheCurrentGroup), Culture);
        public static string DoYouWantToQuit => ResourceManager.GetString(nameof(DoYouWantToQuit), Culture);
        public static string DVLSNotResponding => ResourceManager.GetString(nameof(DVLSNotResponding), Culture);
        public static string EntryContainsCommandLineScriptEvent => ResourceManager.GetString(nameof(EntryContainsCommandLineScriptEvent), Culture);
        public static string ErrorColon => ResourceManager.GetString(nameof(ErrorColon), Culture);
        public static string ErrorInSave => ResourceManager.GetString(nameof(ErrorInSave), Culture);
        public static string ErrorTryingToDownloadTheFilePleaseMakeSureThePathExistsAndIsCorrect => ResourceManager.GetString(nameof(ErrorTryingToDownloadTheFilePleaseMakeSureThePathExistsAndIsCorrect), Culture);
        public static string Exporting => ResourceManager.GetString(nameof(Exporting), Culture);
        public static string FailedToLoadEncryptionInformation => ResourceManager.GetString(nameof(FailedToLoadEncryptionInformation), Culture);
        public static string FIPSMustBeEnabled => ResourceManager.GetString(nameof(FIPSMustBeEnabled), Culture);
        public static string IISMustBeInstalledToAccessThisFeature => ResourceManager.GetString(nameof(IISMustBeInstalledToAccessThisFeature), Culture);
        public static string Imported => ResourceManager.GetString(nameof(Imported), Culture);
        public static string Importing => ResourceManager.GetString(nameof(Importing), Culture);
        public static string ImportingXY => ResourceManager.GetString(nameof(ImportingXY), Culture);
        public static string ImportRDPcontent => ResourceManager.GetString(nameof(ImportRDPcontent), Culture);
        public static string ImportSucceed => ResourceManager.GetString(nameof(ImportSucceed), Culture);
        public static string Invalid2FA => ResourceManager.GetString(nameof(Invalid2FA), Culture);
        public static string InvalidOrDeletedDataSource => ResourceManager.GetString(nameof(InvalidOrDeletedDataSource), Culture);
        public static string InvalidRemoteDesktopSession => ResourceManager.GetString(nameof(InvalidRemoteDesktopSession), Culture);
        public static string InvalidUserNameOrPasswordPleaseVerifyYourCredentials => ResourceManager.GetString(nameof(InvalidUserNameOrPasswordPleaseVerifyYourCredentials), Culture);
        public static string KeepConfiguredPermissions => ResourceManager.GetString(nameof(KeepConfiguredPermissions), Culture);
        public static string LinkRDPOrImportContent => ResourceManager.GetString(nameof(LinkRDPOrImportContent), Culture);
        public static string LinkToRDPfile => ResourceManager.GetString(nameof(LinkToRDPfile), Culture);
        public static string LogOutFailedX => ResourceManager.GetString(nameof(LogOutFailedX), Culture);
        public static string MACAddressMustContain6BytesSeparatedByColonX => ResourceManager.GetString(nameof(MACAddressMustContain6BytesSeparatedByColonX), Culture);
        public static string NewVersionAvailable => ResourceManager.GetString(nameof(NewVersionAvailable), Culture);
        public static string NewVersionAvailableGetInformation => ResourceManager.GetString(nameof(NewVersionAvailableGetInformation), Culture);
        public static string NoApplicationAvailableForX => ResourceManager.GetString(nameof(NoApplicationAvailableForX), Culture);
        public static string NoCompatibilityIssuesWereFound => ResourceManager.GetString(nameof(NoCompatibilityIssuesWereFound), Culture);
        public static string NoInternetDetected => ResourceManager.GetString(nameof(NoInternetDetected), Culture);
        public static string NoNewComputerFound => ResourceManager.GetString(nameof(NoNewComputerFound), Culture);
        public static string NoNewCredentialsFound => ResourceManager.GetString(nameof(NoNewCredentialsFound), Culture);
        public static string NothingToCopyToTtheClipboard => ResourceManager.GetString(nameof(NothingToCopyToTtheClipboard), Culture);
        public static string OnlyCredentialEntriesAreSupportedInThePrivateVault => ResourceManager.GetString(nameof(OnlyCredentialEntriesAreSupportedInThePrivateVault), Culture);
        public static string OnlyRDPAndRDMFileSupported => ResourceManager.GetString(nameof(OnlyRDPAndRDMFileSupported), Culture);
        public static string OnlyRDPAndVNCFileSupported => ResourceManager.GetString(nameof(OnlyRDPAndVNCFileSupported), Culture);
        public static string OnlyRDXFileSupported => ResourceManager.GetString(nameof(OnlyRDXFileSupported), Culture);
        public static string OpeningCiscoVPNConnection => ResourceManager.GetString(nameof(OpeningCiscoVPNConnection), Culture);
        public static string OpeningSonicWallVPNConnection => ResourceManager.GetString(nameof(OpeningSonicWallVPNConnection), Culture);
        public static string OpeningVPNConnection => ResourceManager.GetString(nameof(OpeningVPNConnection), Culture);
        public static string PAMCredentialHasBeenLockedDueInabilityRevokePrivilegedRightsDuringCheckIn => ResourceManager.GetString(nameof(PAMCredentialHasBeenLockedDueInabilityRevokePrivilegedRightsDuringCheckIn), Culture);
        public static string Pasted => ResourceManager.GetString(nameof(Pasted), Culture);
        public static string PingForVPN => ResourceManager.GetString(nameof(PingForVPN), Culture);
        public static string PingingHostSpace => ResourceManager.GetString(nameof(PingingHostSpace), Culture);
        public static string PleaseInstallPowerShell => ResourceManager.GetString(nameof(PleaseInstallPowerShell), Culture);
        public static string PleaseInstallVMwareVSpherePowerCLI => ResourceManager.GetString(nameof(PleaseInstallVMwareVSpherePowerCLI), Culture);
        public static string PrivilegedAccountIsntAccessibleOrDoesntExist => ResourceManager.GetString(nameof(PrivilegedAccountIsntAccessibleOrDoesntExist), Culture);
        public static string RemovePermissionsFromImportedEntries => ResourceManager.GetString(nameof(RemovePermissionsFromImportedEntries), Culture);
        public static string ScanningPortSpace => ResourceManager.GetString(nameof(ScanningPortSpace), Culture);
        public static string SealedEntriesCannotBeAccessedInOfflineMode => ResourceManager.GetString(nameof(SealedEntriesCannotBeAccessedInOfflineMode), Culture);
        public static string SealedEntryXIsAboutToBeUnsealedAndNotifyAllAdministratorsAreYouSureYouWantToProceed => ResourceManager.GetString(nameof(SealedEntryXIsAboutToBeUnsealedAndNotifyAllAdministratorsAreYouSureYouWantToProceed), Culture);
        public static string SomeSettingsConnectionMayNotSupported => ResourceManager.GetString(nameof(SomeSettingsConnectionMayNotSupported), Culture);
        public static string SynchronizationCanOnlyBeStartedByAnAdministrator => ResourceManager.GetString(nameof(SynchronizationCanOnlyBeStartedByAnAdministrator), Culture);
        public static string Synchronizing => ResourceManager.GetString(nameof(Synchronizing), Culture);
        public static string TheApplicationLockMustBeConfigured => ResourceManager.GetString(nameof(TheApplicationLockMustBeConfigured), Culture);
        public static string TheDataYouArePastingIsFromADifferentDatabase => ResourceManager.GetString(nameof(TheDataYouArePastingIsFromADifferentDatabase), Culture);
        public static string TheEnteredMasterkeyIsInvalid => ResourceManager.GetString(nameof(TheEnteredMasterkeyIsInvalid), Culture);
        public static string TheFileXisEmptyOrInvalid => ResourceManager.GetString(nameof(TheFileXisEmptyOrInvalid), Culture);
        public static string TheFileXYouAreImportingIsFromADifferentDatabase => ResourceManager.GetString(nameof(TheFileXYouAreImportingIsFromADifferentDatabase), Culture);
        public static string TheHostIsUnreachableOnPortX => ResourceManager.GetString(nameof(TheHostIsUnreachableOnPortX), Culture);
        public static string TheIdentityOfXCanNotBeVerifiedByZ => ResourceManager.GetString(nameof(TheIdentityOfXCanNotBeVerifiedByZ), Culture);
        public static string ThePasswordIsRequired => ResourceManager.GetString(nameof(ThePasswordIsRequired), Culture);
        public static string TheSessionXAlreadyExistsPleaseSelectAnAction => ResourceManager.GetString(nameof(TheSessionXAlreadyExistsPleaseSelectAnAction), Culture);
        public static string TheStoredDocumentIsOverXMbAndWillNotBeSyncedAskAdministratorToUpgradeMax => ResourceManager.GetString(nameof(TheStoredDocumentIsOverXMbAndWillNotBeSyncedAskAdministratorToUpgradeMax), Culture);
        public static string TheUserIsLocked => ResourceManager.GetString(nameof(TheUserIsLocked), Culture);
        public static string TheUserIsNotApproved => ResourceManager.GetString(nameof(TheUserIsNotApproved), Culture);
        public static string TheUserIsNotFound => ResourceManager.GetString(nameof(TheUserIsNotFound), Culture);
        public static string TheXIsMandatory => ResourceManager.GetString(nameof(TheXIsMandatory), Culture);
        public static string TheXMustHaveAtLeastYCharacters => ResourceManager.GetString(nameof(TheXMustHaveAtLeastYCharacters), Culture);
        public static string TheXMustHaveBetweenYAndZCharacters => ResourceManager.GetString(nameof(TheXMustHaveBetweenYAndZCharacters), Culture);
        public static string TheXMustHaveNoMoreThanYCharacters => ResourceManager.GetString(nameof(TheXMustHaveNoMoreThanYCharacters), Culture);
        public static string TheXMustHaveYCharacters => ResourceManager.GetString(nameof(TheXMustHaveYCharacters), Culture);
        public static string ThisDatasourceRequiresEnhancedOfflineSecurity => ResourceManager.GetString(nameof(ThisDatasourceRequiresEnhancedOfflineSecurity), Culture);
        public static string ThisDatasourceRequiresEnhancedOfflineSecurityAndOfflineCachePrompt => ResourceManager.GetString(nameof(ThisDatasourceRequiresEnhancedOfflineSecurityAndOfflineCachePrompt), Culture);
        public static string ThisEntryIsExpired => ResourceManager.GetString(nameof(ThisEntryIsExpired), Culture);
        public static string ThisIsASealedEntry => ResourceManager.GetString(nameof(ThisIsASealedEntry), Culture);
        public static string TryingToReachHostOnPortX => ResourceManager.GetString(nameof(TryingToReachHostOnPortX), Culture);
        public static string UnableGetConnectedStateDoYouHaveACCESS_NETWORK_STATEPermission => ResourceManager.GetString(nameof(UnableGetConnectedStateDoYouHaveACCESS_NETWORK_STATEPermission), Culture);
        public static string UnableGetWIFIManagerDoYouHaveACCESS_WIFI_STATEPermission => ResourceManager.GetString(nameof(UnableGetWIFIManagerDoYouHaveACCESS_WIFI_STATEPermission), Culture);
        public static string UnableToAccessDatabaseCheckVPN => ResourceManager.GetString(nameof(UnableToAccessDatabaseCheckVPN), Culture);
        public static string UnableToCompleteOperationPendingRestart => ResourceManager.GetString(nameof(UnableToCompleteOperationPendingRestart), Culture);
        public static string UnableToConnectCiscoVPN => ResourceManager.GetString(nameof(UnableToConnectCiscoVPN), Culture);
        public static string UnableToConnectCiscoVPNProfileNotSpecified => ResourceManager.GetString(nameof(UnableToConnectCiscoVPNProfileNotSpecified), Culture);
        public static string UnableToConnectCiscoVPNWithArguments => ResourceManager.GetString(nameof(UnableToConnectCiscoVPNWithArguments), Culture);
        public static string UnableToConnectSonicWallVPN => ResourceManager.GetString(nameof(UnableToConnectSonicWallVPN), Culture);
        public static string UnableToConnectSonicWallVPNMissingProfileParameter => ResourceManager.GetString(nameof(UnableToConnectSonicWallVPNMissingProfileParameter), Culture);
        public static string UnableToConnectVPNWithParameter => ResourceManager.GetString(nameof(UnableToConnectVPNWithParameter), Culture);
        public static string UnableToCopy => ResourceManager.GetString(nameof(UnableToCopy), Culture);
        public static string UnableToCopyToTheDeviceClipboardTheDataExceedsOneMb => ResourceManager.GetString(nameof(UnableToCopyToTheDeviceClipboardTheDataExceedsOneMb), Culture);
        public static string UnableToDisconnectCiscoVPN => ResourceManager.GetString(nameof(UnableToDisconnectCiscoVPN), Culture);
        public static string UnableToDisconnectSonicWallVPN => ResourceManager.GetString(nameof(UnableToDisconnectSonicWallVPN), Culture);
        public static string UnableToDisconnectVPNWithRasdial => ResourceManager.GetString(nameof(UnableToDisconnectVPNWithRasdial), Culture);
        public static string UnableToExecuteAction => ResourceManager.GetString(nameof(UnableToExecuteAction), Culture);
        public static string UnableToExportHostList => ResourceManager.GetString(nameof(UnableToExportHostList), Culture);
        public static string UnableToFindTheApplication => ResourceManager.GetString(nameof(UnableToFindTheApplication), Culture);
        public static string UnableToFindTheApplicationWithDefault => ResourceManager.GetString(nameof(UnableToFindTheApplicationWithDefault), Culture);
        public static string UnableToFindTheDownloadedSetup => ResourceManager.GetString(nameof(UnableToFindTheDownloadedSetup), Culture);
        public static string UnableToFindTheExecutable => ResourceManager.GetString(nameof(UnableToFindTheExecutable), Culture);
        public static string UnableToFindThePath => ResourceManager.GetString(nameof(UnableToFindThePath), Culture);
        public static string UnableToFindThePrivateVaultCredentialXDoYouWantToSelectAnotherCredential => ResourceManager.GetString(nameof(UnableToFindThePrivateVaultCredentialXDoYouWantToSelectAnotherCredential), Culture);
        public static string UnableToFindTheSelectedTemplate => ResourceManager.GetString(nameof(UnableToFindTheSelectedTemplate), Culture);
        public static string UnableToFindTheXApplicationMakeSureItSInstalled => ResourceManager.GetString(nameof(UnableToFindTheXApplicationMakeSureItSInstalled), Culture);
        public static string UnableToImportTheDataMoreRecentVersionOfRDM => ResourceManager.GetString(nameof(UnableToImportTheDataMoreRecentVersionOfRDM), Culture);
        public static string UnableToImportTheDataPleaseMakeSureTheFileIsAValidRDMFile => ResourceManager.GetString(nameof(UnableToImportTheDataPleaseMakeSureTheFileIsAValidRDMFile), Culture);
        public static string UnableToImportTheDataPleaseMakeSureTheFileIsAValidRDXFile => ResourceManager.GetString(nameof(UnableToImportTheDataPleaseMakeSureTheFileIsAValidRDXFile), Culture);
        public static string UnableToLoadOptionFile => ResourceManager.GetString(nameof(UnableToLoadOptionFile), Culture);
        public static string UnableToLoadTheData => ResourceManager.GetString(nameof(UnableToLoadTheData), Culture);
        public static string UnableToOpenCommunicationSessionContinue => ResourceManager.GetString(nameof(UnableToOpenCommunicationSessionContinue), Culture);
        public static string UnableToOpenTheUrl => ResourceManager.GetString(nameof(UnableToOpenTheUrl), Culture);
        public static string UnableToOpenVPNContinue => ResourceManager.GetString(nameof(UnableToOpenVPNContinue), Culture);
        public static string UnableToResolveHostName => ResourceManager.GetString(nameof(UnableToResolveHostName), Culture);
        public static string UnableToResolvePasswordOrSensitiveInformationPleaseRefreshTheDataAndTryAgain => ResourceManager.GetString(nameof(UnableToResolvePasswordOrSensitiveInformationPleaseRefreshTheDataAndTryAgain), Culture);
        public static string UnableToRetrieveX => ResourceManager.GetString(nameof(UnableToRetrieveX), Culture);
        public static string UnableToUpdateOtherInstanceRunning => ResourceManager.GetString(nameof(UnableToUpdateOtherInstanceRunning), Culture);
        public static string UnsealingThisEntryWillNotifyTheAdministrators => ResourceManager.GetString(nameof(UnsealingThisEntryWillNotifyTheAdministrators), Culture);
        public static string UseRDMForDesktopToAdjustThoseSettings => ResourceManager.GetString(nameof(UseRDMForDesktopToAdjustThoseSettings), Culture);
        public static string VersionIsUpToDate => ResourceManager.GetString(nameof(VersionIsUpToDate), Culture);
        public static string VersionIsUpToDateMoreDownload => ResourceManager.GetString(nameof(VersionIsUpToDateMoreDownload), Culture);
        public static string WakeOnLANFailedPleaseVerifyYourSettings => ResourceManager.GetString(nameof(WakeOnLANFailedPleaseVerifyYourSettings), Culture);
        public static string Warning => ResourceManager.GetString(nameof(Warning), Culture);
        public static string XAreIsSupportedOnAndroidAtThisTimeY => ResourceManager.GetString(nameof(XAreIsSupportedOnAndroidAtThisTimeY), Culture);
        public static string XAreNotSupportedOnAndroidAtThisTimeY => ResourceManager.GetString(nameof(XAreNotSupportedOnAndroidAtThisTimeY), Culture);
        public static string XCertificatesCouldNotBeRecoveredAndHaveBeenRemoved => ResourceManager.GetString(nameof(XCertificatesCouldNotBeRecoveredAndHaveBeenRemoved), Culture);
        public static string XConnections => ResourceManager.GetString(nameof(XConnections), Culture);
        public static string XConnectionsWereY => ResourceManager.GetString(nameof(XConnectionsWereY), Culture);
        public static string XWereIgnored => ResourceManager.GetString(nameof(XWereIgnored), Culture);
        public static string XWereOverwrites => ResourceManager.GetString(nameof(XWereOverwrites), Culture);
        public static string XWereSkipped => ResourceManager.GetString(nameof(XWereSkipped), Culture);
        public static string YouNeedToHaveADuoSetupToLogonDoYouWantToConfigureIt => ResourceManager.GetString(nameof(YouNeedToHaveADuoSetupToLogonDoYouWantToConfigureIt), Culture);
        public static string YouNeedToHaveAGoogleAuthenticatorAccountToLogonDoYouWantToConfigureIt => ResourceManager.GetString(nameof(YouNeedToHaveAGoogleAuthenticatorAccountToLogonDoYouWantToConfigureIt), Culture);
        public static string YouNeedToHaveTwoFactorAuthenticationToLogon => ResourceManager.GetString(nameof(YouNeedToHaveTwoFactorAuthenticationToLogon), Culture);
        public static string YourCertificateOrPasswordIsInvalid => ResourceManager.GetString(nameof(YourCertificateOrPasswordIsInvalid), Culture);
    }
}
