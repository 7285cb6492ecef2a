/*
 * Checks a connection for settings the Android client cannot handle and turns the outcome into a
 * user message. GetCompatibilityReport returns an empty report for connections that are not
 * sessions. Otherwise it adds Error results for unsupported iLO version 2 web setups and for a
 * linked credential connection in LastPass redirection mode. GenerateErrorMessage picks a heading
 * from the report's lowest level. It then lists the descriptions of error results or, when there
 * are none, of warning results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Services.Android.Utils.CompatibilityUtils
{
    public static class CompatibilityUtils
    {
        public static string GenerateErrorMessage(CompatibilityReport report)
        {
            string errorMessage = string.Empty;

            // SilentWarning has no case, so its message starts empty; the code still falls through
            // to list any Warning results below.
            switch (report.LowestCompatibilityLevel)
            {
                case CompatibilityLevel.FullCompatibility:
                    errorMessage += MsgResources.NoCompatibilityIssuesWereFound;
                    return errorMessage;

                case CompatibilityLevel.Warning:
                    errorMessage += MsgResources.SomeSettingsConnectionMayNotSupported;
                    break;

                case CompatibilityLevel.Error:
                    errorMessage += MsgResources.ConnectionCannotOpenedCurrentConfiguration;
                    break;
            }

            // When errors exist only they are listed; for example, one Error "X" and one Warning
            // "Y" produce the error heading, the error label and "- X", with no warning list.
            var errors = report.Results.Where((r) => r.CompatibilityLevel == CompatibilityLevel.Error).ToList();

            if (errors.Count > 0)
            {
                errorMessage += "\n\n " + MsgResources.ErrorColon;
                foreach (var error in errors)
                {
                    errorMessage += "\n- " + error.ErrorDescription;
                }

                return errorMessage;
            }

            var warnings = report.Results.Where((r) => r.CompatibilityLevel == CompatibilityLevel.Warning).ToList();

            if (warnings.Count > 0)
            {
                errorMessage += "\n\n " + MsgResources.Warning + ":";
                foreach (var warning in warnings)
                {
                    errorMessage += "\n- " + warning.ErrorDescription;
                }
            }

            return errorMessage;
        }
        
        public static CompatibilityReport GetCompatibilityReport(Connection connection)
        {
            CompatibilityReport report = new CompatibilityReport();

            // Non-session connections return an empty report, which reads as FullCompatibility.
            if (!ConnectionDefinitionManager.IsSessionType(connection, false))
            {
                return report;
            }

            if (connection.ConnectionType == ConnectionType.Web)
            {
                // Adds an error for iLO version 2 when the display mode is not the default or when
                // the option to open web sessions in an external browser is off.
                if (connection.ILO.Version == ILOVersion.Version2 && (connection.DisplayMode != default(ConnectionDisplayMode) || !OptionManager.Options.OpenWebSessionsInExternalBrowserWhenDisplayModeIsExternal))
                {
                   report.Results.Add(new CompatibilityResult(CompatibilityLevel.Error, BuildUnsupportedErrorMessage(StaticResources.Ilo2)));
                }
            }

            // The credential connection is looked up by ID, and its results are added only when
            // the lookup finds a connection.
            var credentialConnection = EngineCurrencyManager.DataSourceEngine.FindConnection(connection.CredentialConnectionID);
            if (credentialConnection != null)
            {
                report.Results.AddRange(GetResultsForCredentials(credentialConnection));
            }

            return report;
        }

        /// <summary>
        /// pluralForm picks the plural resource string; both forms fill the feature name and the
        /// extra text into the same two slots.
        /// </summary>
        private static string BuildUnsupportedErrorMessage(string unsupportedFeature, string additionalInformation = "", bool pluralForm = false)
        {
            if (pluralForm)
            {
                return string.Format(MsgResources.XAreNotSupportedOnAndroidAtThisTimeY, unsupportedFeature, additionalInformation);
            }


            return string.Format(MsgResources.XAreIsSupportedOnAndroidAtThisTimeY, unsupportedFeature, additionalInformation);
        }

        /// <summary>
        /// Only LastPass accounts in redirection mode are flagged, and any other credential setup
        /// yields an empty list.
        /// </summary>
        private static List<CompatibilityResult> GetResultsForCredentials(Connection credentialConnection)
        {
            var results = new List<CompatibilityResult>();

            if (credentialConnection.Credentials.CredentialType == CredentialResolverConnectionType.LastPassAccount && credentialConnection.Credentials.LastPassMode == LastPassModeType.Redirection)
            {
                results.Add(new CompatibilityResult(CompatibilityLevel.Error, BuildUnsupportedErrorMessage(UIResources.lblLastPassCredentialsRedirection)));
            }

            return results;
        }
    }
}
