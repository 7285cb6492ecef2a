namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A folder of favourite entries; the unnamed folder is the top of the favourites.
    /// </summary>
    [Serializable]
    public class FavoriteFolder : ICustomConnectionFolder
    {
        public string Name { get; set; } = string.Empty;

        public List<string> IDs { get; set; } = new List<string>();
    }
}
