namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>A vault (repository) of a data source, as listed by the server.</summary>
    [Serializable]
    public class RepositoryEntity
    {
        public Guid ID { get; set; }

        public string Name { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        public bool IsAllowedOffline { get; set; }

        public bool IsPrivate { get; set; }
    }
}
