/*
 * Declares the report resources a caller can read: named report templates as strings, Handlebars
 * partials by name, per-report CSS and descriptors keyed by a report Guid, and raw resource
 * content by resource name.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ReportService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IReportService : IService
    {
        /// <summary>
        /// Each of these twenty-three read-only properties returns one report template as a plain
        /// string. Nothing in the contract groups them or selects one by key.
        /// </summary>
        string ConnectionExpiredEntryReportTemplate { get; }
        string ConnectionExpiredPassportReportTemplate { get; }
        string ConnectionExpiredSoftwareReportTemplate { get; }
        string ConnectionExpiredWarantyReportTemplate { get; }
        string ConnectionInformationReportTemplate { get; }
        string ConnectionReportTemplate { get; }
        string ConnectionStatusReportTemplate { get; }
        string ConnectionValidityReportTemplate { get; }
        string CredentialEntryUsageReportTemplate { get; }
        string DashboardTemplate { get; }
        string DataSourceSecurityReportTemplate { get; }
        string LastUsageLogReportTemplate { get; }
        string NonDefaultPermissionReportTemplate { get; }
        string ReportToolReportTemplate { get; }
        string RoleReportTemplate { get; }
        string SharedConnectionLogReportTemplate { get; }
        string SoftwareLicenseReportTemplate { get; }
        string SQLPermissionReportTemplate { get; }
        string TemporaryAccessRequestsReportTemplate { get; }
        string UserActivityReportTemplate { get; }
        string UserReportTemplate { get; }
        string UserRepositoryReportTemplate { get; }
        string VPNEntryUsageReportTemplate { get; }
        /// <summary>
        /// Unlike the template properties, partials are fetched by a name string at call time.
        /// </summary>
        string GetHandlebarPartialTemplateByName(string partialName);
        /// <summary>
        /// This method and GetReportDescriptor are keyed by the report's Guid rather than by any
        /// template name.
        /// </summary>
        string GetOptionReportCSS(Guid reportID);
        ReportDescriptor GetReportDescriptor(Guid reportID);
        string GetResourceContent(string resourceName);
    }
}
