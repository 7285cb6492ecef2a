namespace RemoteDesktopManager.Business.Shared.Dashboard
{
    /// <summary>
    /// A user's dashboard layout of a vault, kept by the server as the user saved it.
    /// </summary>
    public class DashboardWidgetVaultLayout
    {
        public Guid VaultId { get; set; }

        public string Layout { get; set; }
    }
}
