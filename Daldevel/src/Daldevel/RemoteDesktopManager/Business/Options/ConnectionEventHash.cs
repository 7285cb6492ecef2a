namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// Records that the user accepted the command-line or script events of an entry, so the
    /// risky-event warning is not shown for that entry again.
    /// </summary>
    [Serializable]
    public class ConnectionEventHash
    {
        public Guid ConnectionGuid { get; set; }

        /// <summary>
        /// Hash of the events as they were accepted.
        /// </summary>
        public string Hash { get; set; }
    }
}
