/*
 * Holds an entry's web sign-in settings: the form and control ids to fill, a parallel set for the
 * mobile layout, the user name, domain, password and one-time password sources, private session
 * options and extra fields. Every string starts empty and the item array starts empty, so readers
 * need not test for null.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>The web browser settings of an entry (<see cref="Connection.Web"/>).</summary>
    [Serializable]
    public class WebConnection : IWebConnection
    {
        public string FormId { get; set; } = string.Empty;

        public string UserNameControlId { get; set; } = string.Empty;

        public string PasswordControlId { get; set; } = string.Empty;

        public string DomainControlId { get; set; } = string.Empty;

        public string SubmitControlId { get; set; } = string.Empty;

        public string OTPControlId { get; set; } = string.Empty;

        /// <summary>
        /// The Mobile ids mirror the six ids above one for one, each with its own empty default.
        /// </summary>
        public string MobileFormId { get; set; } = string.Empty;

        public string MobileUserNameControlId { get; set; } = string.Empty;

        public string MobilePasswordControlId { get; set; } = string.Empty;

        public string MobileDomainControlId { get; set; } = string.Empty;

        public string MobileSubmitControlId { get; set; } = string.Empty;

        public string MobileOTPControlId { get; set; } = string.Empty;

        public string WebBrowserUserName { get; set; } = string.Empty;

        public string WebBrowserDomain { get; set; } = string.Empty;

        public string OTPCredentialId { get; set; } = string.Empty;

        public string OTPPrivateVaultSearchString { get; set; } = string.Empty;

        /// <summary>The protected form of the password; this is what is stored.</summary>
        public string SafeWebBrowserPassword { get; set; } = string.Empty;

        /// <summary>
        /// Only SafeWebBrowserPassword reaches XML; this plain view goes through Connection.Protect
        /// or Unprotect on every set and get, so no clear copy is held.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public string WebBrowserPassword
        {
            get => Connection.Unprotect(SafeWebBrowserPassword);
            set => SafeWebBrowserPassword = Connection.Protect(value);
        }

        public bool PrivateSession { get; set; }

        public WebPrivateSessionMode PrivateSessionMode { get; set; }

        /// <summary>The extra form fields filled in on sign-in.</summary>
        public WebCustomAutoFillHtmlItem[] CustomAutoFillHtmlItems { get; set; } = Array.Empty<WebCustomAutoFillHtmlItem>();
    }
}
