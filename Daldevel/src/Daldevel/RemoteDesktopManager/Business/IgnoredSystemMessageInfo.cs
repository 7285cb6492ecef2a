namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A data-source system message the user chose not to see again: the database ID and a hash
    /// of the message text, so an edited message shows again.
    /// </summary>
    [Serializable]
    public class IgnoredSystemMessageInfo
    {
        public IgnoredSystemMessageInfo()
        {
        }

        public IgnoredSystemMessageInfo(string dbID)
        {
            DBID = dbID;
        }

        public string DBID { get; set; }

        public string Message { get; set; }
    }
}
