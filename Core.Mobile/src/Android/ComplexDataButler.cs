using System.Collections.Generic;
using System.Linq; 
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Managers;

namespace Core.Mobile.Android;

/// <summary>
/// Filters temporary access requests down to the ones the current user is involved in.
/// </summary>
public static class ComplexDataButler
{
    /// <summary>
    /// Get all the access request based on the status. Refresh cache is options, you usually don't need it.
    /// </summary>
    /// <param name="status">The status you want the eg Pending, Refused, Approved, etc. If 0, you'll get all.</param>
    /// <param name="refreshCache">The option parameter to refresh the local cache</param>
    /// <param name="refreshHubCache">The option parameter to refresh the hub cache</param>
    /// <param name="skipLinks">Skip entity links info that's not needed for our purpose</param>
    public static AccessRequestEntity[] GetAccessRequestEntities(AccessRequestStatus status, bool refreshCache = false, bool refreshHubCache = false, bool skipLinks = false, ConnectionEngine engine = null)
    {
        var requests = TemporaryAccessManager.GetAccessRequests(refreshCache, refreshHubCache, skipLinks, engine);

        var result = new List<AccessRequestEntity>();

        // A null result is treated as no requests.
        if (requests == null)
            requests = [];

        foreach (var request in requests)
        {
            if (status != AccessRequestStatus.None && request.Status != status)
                continue;

            // If the user is one the requester, we add it
            if (request.RequestedUserID == SecurityManager.UserInfoID.ToString())
            {
                result.Add(request);
            }
            else if (TemporaryAccessManager.CanApproveRequest(request, engine))
            {
                // If the current user can approve the request, let's add it.
                result.Add(request);
            }
        }

        // Newest requests first. The status filter repeats the check in the loop and has no
        // further effect.
        return result.Where(r => status == AccessRequestStatus.None || r.Status == status).OrderByDescending(r => r.RequestedDate).ToArray();
    }
}
