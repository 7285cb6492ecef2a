/*
 * Fetches one TeamPass item's login and password for a given host, API key and item id. It stores
 * the host and key on the static TeamPassHelper, runs the item fetch on a worker task while
 * blocking for its result, and returns the first item's pair as a one-row array.
 */
using System;
using System.Threading.Tasks;

namespace Daldevel.RemoteDesktopManager.Services
{
    using TeamPassManagement;
    
    public class TeamPassService : ITeamPassService
    {
        // -----------------------------------------------------------------------+
        // NAME
        //      ServiceName
        // TYPE
        //      string (ReadOnly property)
        // VALUE
        //      ServiceName identifier to TeamPass
        // -----------------------------------------------------------------------+
        public string ServiceName => "TeamPassService";

        public string[,] GetItem(string host, string apikey, string id)
        {
            // Host and key are written to static TeamPassHelper fields before the fetch, and they
            // stay set afterwards for any other user of the helper.
            TeamPassHelper.Uri = host;
            TeamPassHelper.ApiKey = apikey;

            // Task.Run followed by .Result blocks the calling thread until the fetch ends, and a
            // failure surfaces as an AggregateException.
            var list = System.Threading.Tasks.Task.Run(() => TeamPassHelper.GetItemInformation(id))
                .Result;

            // Only the first returned item is used, and an empty list makes list[0] throw. The
            // result is a 1x2 array with [0,0] = Login and [0,1] = Password.
            return new string[,] { { list[0].Login, list[0].Password } };
        }
    }
}
