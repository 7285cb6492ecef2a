using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="DiagnosticService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IDiagnosticService : IService
    {
        IEnumerable<Connection> AnalyseDuplicateGroups();
        string CreateDiagnosticReport();
    }
}
