/*
 * Exposes ErrorManager's exception helpers as a service: each method passes its arguments
 * unchanged to the matching static ErrorManager member and returns its result. AsException and
 * IsException keep the where T : Exception constraint, so the caller fixes the exception type at
 * compile time. The two IsSQLException overloads, one matching error codes and one matching
 * message strings, carry different tags so each is reachable under its own string.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services;

public class ErrorService : IErrorService
{
    public string ServiceName => "ErrorService";

    #region Public Methods

    [JsonRpcName("asexception")]
    public T AsException<T>(Exception exception, params string[]? messages) where T : Exception
    {
         return ErrorManager.AsException<T>(exception, messages);
    }

    [JsonRpcName("getReportErrorContent")]
    public string GetErrorReportContent(string content, bool includeDiagnostic, string? details = null)
    {
        return ErrorManager.GetErrorReportContent(content, includeDiagnostic, details);
    }

    /// <summary>
    /// exception is nullable and a null value is forwarded as is. The bool comes straight from the
    /// manager.
    /// </summary>
    [JsonRpcName("handleerror")]
    public bool HandleError(Exception? exception)
    {
        return ErrorManager.HandleError(exception);
    }

    [JsonRpcName("isexception")]
    public bool IsException<T>(Exception exception, params string[]? messages) where T : Exception
    {
        return ErrorManager.IsException<T>(exception, messages);
    }

    [JsonRpcName("isSqlConnectionTypeException")]
    public bool IsSqlConnectionTypeException(Exception exception)
    {
        return ErrorManager.IsSqlConnectionTypeException(exception);
    }

    [JsonRpcName("issqlexception")]
    public bool IsSQLException(Exception exception, params int[] errorCodes)
    {
        return ErrorManager.IsSQLException(exception, errorCodes);
    }

    [JsonRpcName("issqlexceptionstring")]
    public bool IsSQLException(Exception exception, params string[] messages)
    {
        return ErrorManager.IsSQLException(exception, messages);
    }

    #endregion Public Methods
}
