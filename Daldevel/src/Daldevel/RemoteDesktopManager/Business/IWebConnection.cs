namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A web session's sign-in settings: the ids of the page's form controls (with their mobile
    /// page variants), the credentials typed into them and the private browsing choice.
    /// </summary>
    public interface IWebConnection
    {
        string FormId { get; }

        string UserNameControlId { get; }

        string PasswordControlId { get; }

        string DomainControlId { get; }

        string SubmitControlId { get; }

        string OTPControlId { get; }

        string MobileFormId { get; }

        string MobileUserNameControlId { get; }

        string MobilePasswordControlId { get; }

        string MobileDomainControlId { get; }

        string MobileSubmitControlId { get; }

        string MobileOTPControlId { get; }

        string WebBrowserUserName { get; }

        string WebBrowserPassword { get; }

        string WebBrowserDomain { get; }

        /// <summary>The credential entry that gives the one-time password.</summary>
        string OTPCredentialId { get; }

        /// <summary>The search that finds the one-time password entry in the private vault.</summary>
        string OTPPrivateVaultSearchString { get; }

        bool PrivateSession { get; }

        WebPrivateSessionMode PrivateSessionMode { get; }
    }
}
