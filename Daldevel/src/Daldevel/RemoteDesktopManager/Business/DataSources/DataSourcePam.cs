namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The privileged access (PAM) side of a data source: who has an account's credential checked
    /// out, and returning it. This base serves kinds without PAM: their accounts have no checkouts.
    /// </summary>
    public class DataSourcePam
    {
        public static readonly DataSourcePam Unsupported = new DataSourcePam();

        /// <summary>The checkouts of the PAM account entry, current and past.</summary>
        public virtual PamCheckout[] GetCheckouts(Connection account)
        {
            ArgumentNullException.ThrowIfNull(account);
            return Array.Empty<PamCheckout>();
        }

        /// <summary>Returns a checked-out credential, ending the checkout.</summary>
        public virtual void CheckIn(PamCheckout checkout)
        {
            throw new NotSupportedException("This data source has no privileged access accounts.");
        }

        /// <summary>The account as the PAM views show it, with its checkouts.</summary>
        public PamAccountViewModel ToPamAccountViewModel(Connection account)
        {
            return new PamAccountViewModel { Checkouts = GetCheckouts(account) };
        }
    }

    /// <summary>A PAM account as shown to the user.</summary>
    public class PamAccountViewModel
    {
        public PamCheckout[] Checkouts { get; set; } = Array.Empty<PamCheckout>();
    }

    /// <summary>One checkout of a PAM account's credential by a user.</summary>
    public class PamCheckout
    {
        public string UserName { get; set; } = string.Empty;

        public PamCheckoutStatus Status { get; set; }

        /// <summary>Taken by the program when a session using the account opened, not asked for by the user.</summary>
        public bool IsAutomatic { get; set; }

        /// <summary>The server's own record of the checkout, for a data source that keeps them on a server.</summary>
        public Daldevel.Server.Pam.Dto.BrarovanPamCheckout ServerCheckout { get; set; }
    }
}
