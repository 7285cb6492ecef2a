namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>A gateway of the maker's that sessions can go through, as the program knows it.</summary>
    [Serializable]
    public class DaldevelGateway
    {
        public Guid ID { get; set; }

        public string Name { get; set; } = string.Empty;
    }
}
