namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>A contact of a software data entry (vendor, support, ...).</summary>
    [Serializable]
    public class SoftwareContactItem
    {
        public string Name { get; set; } = string.Empty;

        public string Email { get; set; } = string.Empty;

        public string Phone { get; set; } = string.Empty;
    }
}
