namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Web addresses the application links to.
    /// </summary>
    public static class UrlConsts
    {
        /// <summary>
        /// The online store where licences are bought (ApplicationDescriptor.WebSiteBuy).
        /// </summary>
        public const string DALDEVEL_STORE = @"https://store.vendor.example";
    }
}
