namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The value picked when browsing a credential entry's dynamic parameter, and its description.
    /// </summary>
    public class CredentialDynamicParameterBrowseResult
    {
        public bool Success { get; set; }

        public string Value { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;
    }
}
