/*
 * Supplies report templates and report metadata. Each template property returns a constant
 * manifest resource name for a Handlebars (.hbs) file. GetResourceContent turns such a name into
 * content through the static ReportManager. CSS and descriptor lookups are keyed by the report's
 * Guid and also go to ReportManager. Partial-template lookup is answered locally with an empty
 * string.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using System;
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Managers;

    public class ReportService : IReportService
    {
        /// <summary>
        /// Every template name is the prefix "Daldevel.RemoteDesktopManager.Resources.Reports."
        /// followed by the file name, following .NET's manifest naming of namespace, folder path
        /// and file. For example, ConnectionReportTemplate yields the prefix plus
        /// "ConnectionReport.hbs". Changing a folder or file name means changing the matching
        /// string.
        /// </summary>
        public string ConnectionExpiredEntryReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.ConnectionExpiredEntryReport.hbs";
        public string ConnectionExpiredPassportReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.ConnectionExpiredPassportReport.hbs";
        public string ConnectionExpiredSoftwareReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.ConnectionExpiredSoftwareReport.hbs";
        /// <summary>
        /// The property name and the resource file name share the same spelling, so they stay in
        /// step if either is renamed.
        /// </summary>
        public string ConnectionExpiredWarantyReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.ConnectionExpiredWarantyReport.hbs";
        public string ConnectionInformationReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.ConnectionInformationReport.hbs";
        public string ConnectionReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.ConnectionReport.hbs";
        public string ConnectionStatusReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.ConnectionStatusReport.hbs";
        public string ConnectionValidityReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.ConnectionValidityReport.hbs";
        public string CredentialEntryUsageReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.CredentialEntryUsageReport.hbs";
        /// <summary>
        /// Unlike its neighbours, this file name has no "Report" suffix; it is used as it stands.
        /// </summary>
        public string DashboardTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.Dashboard.hbs";
        public string DataSourceSecurityReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.DataSourceSecurityReport.hbs";
        public string LastUsageLogReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.LastUsageLogReport.hbs";
        public string NonDefaultPermissionReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.NonDefaultPermissionReport.hbs";
        public string ReportToolReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.ReportToolReport.hbs";
        public string RoleReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.RoleReport.hbs";
        public string SharedConnectionLogReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.SharedConnectionLogReport.hbs";
        public string SoftwareLicenseReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.SoftwareLicenseReport.hbs";
        public string SQLPermissionReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.SQLPermissionReport.hbs";
        public string TemporaryAccessRequestsReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.TemporaryAccessRequestsReport.hbs";
        public string UserActivityReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.UserActivityReport.hbs";
        public string UserReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.UserReport.hbs";
        public string UserRepositoryReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.UserRepositoryReport.hbs";
        /// <summary>
        /// Last of the constant names; the full set runs alphabetically by property name, apart
        /// from the SQL entry's casing.
        /// </summary>
        public string VPNEntryUsageReportTemplate => "Daldevel.RemoteDesktopManager.Resources.Reports.VPNEntryUsageReport.hbs";

        /// <summary>
        /// Registered name for this service.
        /// </summary>
        public string ServiceName => "ReportService";

        /// <summary>
        /// partialName is ignored: every name, known or not, gets string.Empty, so a caller cannot
        /// tell them apart by the result.
        /// </summary>
        public string GetHandlebarPartialTemplateByName(string partialName)
        {
            return string.Empty;
        }

        /// <summary>
        /// What an unknown reportID returns is decided by ReportManager.
        /// </summary>
        public string GetOptionReportCSS(Guid reportID)
        {
            return ReportManager.GetOptionReportCSS(reportID);
        }

        public ReportDescriptor GetReportDescriptor(Guid reportID)
        {
            return ReportManager.GetReportDescriptor(reportID);
        }

        /// <summary>
        /// Accepts names in the same form as the template properties above and returns
        /// ReportManager's content for them.
        /// </summary>
        public string GetResourceContent(string resourceName)
        {
            return ReportManager.GetResourceContent(resourceName);
        }
    }
}
