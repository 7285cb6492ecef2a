namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// A saved search: its name, the searched text and where to look.
    /// </summary>
    [Serializable]
    public class SearchItemParameters
    {
        public string Name { get; set; }

        public bool SearchInDescription { get; set; }

        public bool SearchInHost { get; set; } = true;

        public string SearchText { get; set; }
    }
}
