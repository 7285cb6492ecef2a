/*
 * Neither method takes arguments or keeps state; each returns the DiagnosticManager result as it
 * is.
 */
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
    /// <summary>
    /// CLSCompliant(false) turns off CLS checks for the method, and the JsonRpcName value keeps its
    /// camelCase call name separate from the C# method name.
    /// </summary>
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

    public string ServiceName => nameof(DiagnosticService);
}
