/*
 * Declares the error contract that is resolved from the service container. It tests exceptions by
 * type, message or SQL error code, converts them to a chosen type, handles them with a boolean
 * result, and builds error-report text.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ErrorService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IErrorService : IService
    {
        /// <summary>
        /// T is constrained to Exception types. The nullable params array lets callers pass no
        /// messages or null.
        /// </summary>
        T AsException<T>(Exception exception, params string[]? messages) where T : Exception;
        string GetErrorReportContent(string content, bool includeDiagnostic, string? details = null);
        bool HandleError(Exception? exception);
        bool IsException<T>(Exception exception, params string[]? messages) where T : Exception;
        bool IsSqlConnectionTypeException(Exception exception);
        /// <summary>
        /// SQL exceptions can be matched either by integer error codes or by message strings.
        /// </summary>
        bool IsSQLException(Exception exception, params int[] errorCodes);
        bool IsSQLException(Exception exception, params string[] messages);
    }
}
