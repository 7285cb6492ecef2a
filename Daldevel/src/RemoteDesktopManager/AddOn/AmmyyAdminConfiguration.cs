namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// The settings of an Ammyy Admin entry.
    /// </summary>
    public class AmmyyAdminConfiguration : AddOnConfiguration<AmmyyAdminConfiguration>
    {
        /// <summary>
        /// The remote computer's Ammyy ID or address.
        /// </summary>
        public string Host { get; set; } = string.Empty;
    }
}
