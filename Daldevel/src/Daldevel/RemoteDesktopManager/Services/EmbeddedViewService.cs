/*
 * Implements IEmbeddedViewService with no fields of its own. Only ConnectionCount and
 * HasOpenedConnections look at live data, and both read OpenedConnectionManager.OpenedConnections.
 * Every other member returns a fixed value (null or an empty array) or has an empty body, so calls
 * such as Close, FocusDashboard or Tick change nothing in this class.
 */
using System;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Connectors.Results;
using Daldevel.RemoteDesktopManager.Factories;
using Daldevel.RemoteDesktopManager.Forms;
using Daldevel.RemoteDesktopManager.Helpers;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class EmbeddedViewService : IEmbeddedViewService
{
    /// <summary>
    /// Length is read on each access, so the count follows the manager's current array and nothing
    /// is cached.
    /// </summary>
    public int ConnectionCount => OpenedConnectionManager.OpenedConnections.Length;

    public Connection? CurrentConnection => null;

    public IEmbeddedConnectionConnected[] EmbeddedConnectionsConnected => Array.Empty<IEmbeddedConnectionConnected>();
    /// <summary>
    /// These three are get-only auto-properties with no initializer and no constructor to assign
    /// them, so they stay false for the object's lifetime.
    /// </summary>
    public bool IsDashboardCurrent { get; }
    public bool IsDashboardRootCurrent { get; }
    public bool IsPamVaultDashboardRootCurrent { get; }

    public string ServiceName => "EmbeddedViewService";

    #region Public Methods

    [JsonRpcName("close")]
    public void Close(IForm? childForm)
    {
    }

    [JsonRpcName("focusDashboard")]
    public void FocusDashboard()
    {
    }

    [JsonRpcName("focusDocumentation")]
    public void FocusDocumentation()
    {
    }

    public IBaseEmbeddedView? GetEmbeddedView(Connection connection)
    {
        return null;
    }

    public IBaseEmbeddedView? GetEmbeddedView(EmbeddedConnectionResult embeddedConnectionResult)
    {
        return null;
    }

    [JsonRpcName("hasOpenedConnections")]
    public bool HasOpenedConnections()
    {
        // Uses the same Length read as ConnectionCount, so it is true exactly when ConnectionCount
        // would be above zero at that moment.
        return OpenedConnectionManager.OpenedConnections.Length > 0;
    }

    [JsonRpcName("loadPamVaultRootDashboardHtml")]
    public void LoadPamVaultRootDashboardHtml()
    {
    }

    [JsonRpcName("loadRootDashboardHtml")]
    public void LoadRootDashboardHtml(bool doQuickLoad)
    {
    }

    [JsonRpcName("openReportViewer")]
    public void OpenReportViewer(ReportDescriptor descriptor, ReportResult reportResult, Image? image)
    {
    }

    [JsonRpcName("reloadSessionTools")]
    public void ReloadSessionTools()
    {
    }

    public void Tick()
    {
    }

    #endregion Public Methods
}
