/*
 * Wraps a WebDavClient so one remote file can be fetched and re-uploaded synchronously, blocking
 * on each operation. Connect waits for the client's Connected event through a wait handle, and the
 * Connected and Disconnected handlers keep the isConnected flag in step. GetConnections,
 * NeedsRefresh and SaveConnection start a client task and poll it through GetProtocolResult.
 * FileModifiedDate caches the server timestamp of the last download, so the file is downloaded
 * again only when that timestamp changes. Set DirectoryName before CompleteDirectories, because
 * the CompleteDirectories setter builds CompletePath from DirectoryName at that moment.
 */
using Android.Accounts;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Managers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Business.DataSources;

public class WebDavHelper
{
    /// <summary>
    /// Delay between progress polls in GetProtocolResult; with the 8000 ms timeouts used below,
    /// that allows up to 40 polls.
    /// </summary>
    private const int PEEK_TRANSFER_PROGRESS_INTERVAL = 200;
    
    private readonly WebDavClient client;
    
    /// <summary>
    /// Signalled by OnConnected to release the wait in Connect; being auto-reset, it releases one
    /// wait and then closes again.
    /// </summary>
    private readonly AutoResetEvent connectionWaitHandle = new AutoResetEvent(false);
    /// <summary>
    /// Holds only the directory part of the assigned path, each segment followed by "/", not the
    /// value passed to the setter.
    /// </summary>
    private string completeDirectories;
    private string directoryName;
    private bool isConnected;


    public WebDavHelper()
    {
        client = new WebDavClient();
        client.Connected += OnConnected;
        client.Disconnected += OnDisconnected;
    }

    public string CompleteDirectories
    {
        get { return completeDirectories; }
        // For "a/b/file.xml", FileName becomes "file.xml", completeDirectories becomes "a/b/", and
        // CompletePath joins DirectoryName, that prefix and the file name. A value without "/"
        // leaves completeDirectories empty, and a null value throws at Split.
        set
        {
            FileName = GetCuttedPath(value).Last();
            completeDirectories = BuildString(GetCuttedPath(value, true));
            CompletePath = Utils.Android.FileUtils.CombineSpecial(DirectoryName, Utils.Android.FileUtils.CombineSpecial(completeDirectories, FileName, "/"), "/");
        }
    }

    public string CompletePath { get; set; }

    public string DirectoryName
    {
        get { return directoryName; }
        // Normalizes to a leading and trailing slash: "docs" becomes "/docs/", "/docs/" is kept,
        // and "" becomes "/". A null value throws.
        set
        {
            if (value.StartsWith("/")) directoryName = value;
            else
                directoryName = "/" + value;
            if (!directoryName.EndsWith("/"))
                directoryName = directoryName + "/";
        }
    }

    public byte[] DownloadedItem { get; set; }

    public DateTime? FileModifiedDate { get; private set; }
    public string FileName { get; set; }

    public CompletionCode Connect(string host, int port, bool useSSL, string username, SecretString password)
    {
        // Once connected, the client is not reconnected; only the local internet check decides
        // between success and offline.
        if (isConnected)
        {
            if (!PingManager.HasActiveInternetConnection)
            {
                return CompletionCode.NotAvailableOffline;
            }
            return CompletionCode.Success;
        }

        client.Host = host;
        client.Port = port;
        client.User = username;
        client.Password = password;
        client.UseSsl = useSSL;

        CompletionCode connectTaskId = client.Connect();

        // BusyConnecting counts as progress, because a connection already under way will still
        // raise Connected.
        if (connectTaskId != CompletionCode.Success && connectTaskId != CompletionCode.BusyConnecting)
            return connectTaskId;

        // Waits up to 5 seconds for OnConnected; on timeout the isConnected flag decides the
        // outcome.
        connectionWaitHandle.WaitOne(5000);

        //if the connection is not successful, let's check that there is really no internet connection. If there is, the connection failed correctly
        if (!isConnected)
        {
            if (!PingManager.IsNetworkAvailable)
                return CompletionCode.NotAvailableOffline;

            return client.DisconnectionReason;
        }
        return CompletionCode.Success;
    }

    public bool GetConnections()
    {
        try
        {
            // Lists the directory rather than the file so the target can be found by name and its
            // size and date read.
            IntPtr listTaskId = client.List(DirectoryName);

            IDaldevelProtocolsResult result = GetProtocolResult(listTaskId, 8000);

            // Passing true makes a failed listing throw, with the client's disconnection reason
            // when the connection has dropped; the catch below logs and rethrows it.
            if (!ValidateCommandResult(result, true))
                return false;

            foreach (var listResult in result.GetList())
            {
                if (listResult.Name == FileName)
                {
                    // Downloads only when no date is cached or the server date differs, so an
                    // unchanged file keeps the previous DownloadedItem.
                    if (FileModifiedDate == null || FileModifiedDate.Value != listResult.LastModified)
                    {
                        // The buffer is sized from the listed file size, and the client fills it
                        // in place.
                        DownloadedItem = new byte[listResult.Size];
                        IntPtr downloadTaskId = client.Download(CompletePath, DownloadedItem);

                        result = GetProtocolResult(downloadTaskId, 8000);

                        if (!(result != null &&  result.Result == CompletionCode.Success))
                            return false;

                        FileModifiedDate = listResult.LastModified;
                    }
                    return true;
                }
            }

            // A file missing from the listing is treated as empty content, not as a failure.
            DownloadedItem = Array.Empty<byte>();
            return true;
        }
        catch (Exception ex)
        {
            // Clearing the cached date forces a full download on the next call after any failure.
            FileModifiedDate = null;
            LogManager.LogSilentError(ex);
            throw;
        }
    }

    public bool NeedsRefresh()
    {
        try
        {
            // Offline, a failed listing or any exception all answer true, so callers refresh
            // instead of trusting stale data.
            if (!PingManager.HasActiveInternetConnection)
            {
                return true;
            }

            // Lists the file path itself; the first entry returned is taken as that file's status.
            IntPtr listTaskId = client.List(CompletePath);

            IDaldevelProtocolsResult result = GetProtocolResult(listTaskId, 8000);

            if (!ValidateCommandResult(result))
            {
                return true;
            }

            var listResults = result.GetList();

            // An empty listing means there is nothing on the server to compare, so no refresh is
            // reported.
            if (!listResults.Any())
            {
                return false;
            }

            IDaldevelProtocolsResultListItem fileStatus = listResults[0];

            return FileModifiedDate == null || FileModifiedDate.Value != fileStatus.LastModified;
        }
        catch (Exception ex)
        {
            LogManager.LogDebug("Exception: " + ex);
            return true;
        }
    }

    public bool SaveConnection(byte[] byteArray)
    {
        try
        {
            var uploadTaskId = client.Upload(byteArray, CompletePath);

            IDaldevelProtocolsResult result = GetProtocolResult(uploadTaskId, 8000);

            return ValidateCommandResult(result);
        }
        catch (Exception ex)
        {
            LogManager.LogSilentError(ex);
            return false;
        }
        finally
        {
            // Runs whether the upload succeeds or not, so the next GetConnections downloads the
            // server copy again.
            FileModifiedDate = null;
        }
    }

    string BuildString(string[] paths)
    {
        string ret = string.Empty;

        foreach (string path in paths)
            ret += path + "/";
        return ret;
    }

    string[] GetCuttedPath(string path, bool stripLast = false)
    {
        string[] cutPaths = path.Split('/');

        if (stripLast)
        {
            cutPaths = cutPaths.Take(cutPaths.Length - 1).ToArray();
        }

        return cutPaths;
    }

    /// <summary>
    /// Polls every 200 ms until the task reports completion, PeekTransferProgress returns null, or
    /// the timeout is reached, then collects the result. A result that is still null aborts the
    /// task so it does not linger.
    /// </summary>
    IDaldevelProtocolsResult GetProtocolResult(IntPtr taskId, int maxTimeoutDelay = 5000)
    {
        // Starts with a fresh, not yet completed progress object so the loop always sleeps and
        // polls at least once.
        ITransferProgress transferProgress = new Protocols.FtpClient.TransferProgress();

        // Wait until the task is competed or as we reach the max timeout delay
        for (int timeElapsedMs = 0; 
            transferProgress != null && 
            !transferProgress.Completed && 
            timeElapsedMs < maxTimeoutDelay;
            timeElapsedMs += PEEK_TRANSFER_PROGRESS_INTERVAL)
        {
            Thread.Sleep(PEEK_TRANSFER_PROGRESS_INTERVAL);

            transferProgress = client.PeekTransferProgress(taskId);
        }

        IDaldevelProtocolsResult result =  client.GetCompletedTransfer(taskId);

        if (result == null)
        {
            client.Abort(taskId);
        }

        return result;
    }

    private void OnConnected(object sender, EventArgs e)
    {
        isConnected = true;
        connectionWaitHandle.Set();
    }

    private void OnDisconnected(object sender, EventArgs eventArgs)
    {
        // Dropping the cached date makes the first load after a reconnect download the file again.
        isConnected = false;
        //Invalidate the file path date
        FileModifiedDate = null;
    }

    /// <summary>
    /// With the flag false, a failure only returns false. With it true, a failure throws: a
    /// NetworkErrorException carrying the disconnection reason when not connected, otherwise an
    /// Exception naming the completion code, or UnknownError when there is no result.
    /// </summary>
    private bool ValidateCommandResult(IDaldevelProtocolsResult result, bool showMessageOrRaiseExceptionOnInvalidResult = false)
    {
        if (result == null || result.Result != CompletionCode.Success)
        {
            if (!isConnected && showMessageOrRaiseExceptionOnInvalidResult)
            {
                throw new NetworkErrorException(Properties.MsgResources.UnableToLoadTheData + Environment.NewLine + Environment.NewLine + client.DisconnectionReason.ToString());
            }

            if (showMessageOrRaiseExceptionOnInvalidResult)
            {
                string errorMessage = string.Empty;

                if (result != null)
                {
                    errorMessage += result.Result.ToString();
                    if (result.Result == CompletionCode.LocalFileAccessFailed)
                        errorMessage += Environment.NewLine + Properties.MsgResources.ErrorTryingToDownloadTheFilePleaseMakeSureThePathExistsAndIsCorrect;
                }
                else
                    errorMessage += CompletionCode.UnknownError.ToString();

                throw new Exception(Properties.MsgResources.UnableToLoadTheData + Environment.NewLine + Environment.NewLine + errorMessage);
            }

            return false;
        }

        return true;
    }
}
