using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

/// <summary>
/// Passes duplicate group analysis and report creation to DiagnosticManager.
/// </summary>
public class DiagnosticService : IDiagnosticService
{
    [CLSCompliant(false)]
    [JsonRpcName("analyseDuplicateGroups")]
    public IEnumerable<Connection> AnalyseDuplicateGroups()
    {
        return DiagnosticManager.AnalyseDuplicateGroups();
    }

    [CLSCompliant(false)]
    [JsonRpcName("createDiagnosticReport")]
    public string CreateDiagnosticReport()
    {
        return DiagnosticManager.CreateDiagnosticReport();
    }

    /// <summary>
    /// The name reported here is "ActionService", not the class name, so anything keyed on
    /// ServiceName sees this under that name.
    /// </summary>
    public string ServiceName => "ActionService";
}
