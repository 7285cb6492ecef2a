namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>A web form field that the browser fills in, optionally after asking the user for its value.</summary>
    [Serializable]
    public class WebCustomAutoFillHtmlItem
    {
        /// <summary>The id or name of the HTML element.</summary>
        public string Name { get; set; } = string.Empty;

        public string Value { get; set; } = string.Empty;

        /// <summary>The value of a secret field, kept apart from Value.</summary>
        public string SecureValue { get; set; } = string.Empty;

        /// <summary>True when the user is asked for the value before the page is filled in.</summary>
        public bool Prompt { get; set; }
    }
}
