/*
 * Declares the embedded-view contract that is resolved from the service container. It counts and
 * lists connected embedded connections and reports which dashboard is current. It maps a
 * Connection or an EmbeddedConnectionResult to an optional IBaseEmbeddedView. Dashboards and
 * documentation are focused or loaded through it, and report viewers are opened through it.
 */
using System;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Factories;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Helpers;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="EmbeddedViewService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IEmbeddedViewService : IService
    {
        int ConnectionCount { get; }
        /// <summary>
        /// The type is nullable, so callers must handle the case where there is no current
        /// connection.
        /// </summary>
        Connection? CurrentConnection { get; }
        IEmbeddedConnectionConnected[] EmbeddedConnectionsConnected { get; }
        bool IsDashboardCurrent { get; }
        bool IsDashboardRootCurrent { get; }
        bool IsPamVaultDashboardRootCurrent { get; }
        void Close(IForm? childForm);
        void FocusDashboard();
        void FocusDocumentation();
        /// <summary>
        /// Both lookups return a nullable view, so a caller must expect null when no view matches.
        /// </summary>
        IBaseEmbeddedView? GetEmbeddedView(Connection connection);
        IBaseEmbeddedView? GetEmbeddedView(EmbeddedConnectionResult embeddedConnectionResult);
        bool HasOpenedConnections();
        void LoadPamVaultRootDashboardHtml();
        void LoadRootDashboardHtml(bool doQuickLoad);
        /// <summary>
        /// The image is nullable, so a report can be opened without one.
        /// </summary>
        void OpenReportViewer(ReportDescriptor descriptor, ReportResult reportResult, Image? image);
        void ReloadSessionTools();
        void Tick();
    }
}
