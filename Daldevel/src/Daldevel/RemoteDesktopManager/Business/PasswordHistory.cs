namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>A former password of an entry, with when and by whom it was replaced.</summary>
    [Serializable]
    public class PasswordHistory
    {
        public string UserName { get; set; } = string.Empty;

        /// <summary>The protected form of the password; this is what is stored.</summary>
        public string SafePassword { get; set; } = string.Empty;

        public DateTime ModifiedDateTime { get; set; }

        public string ModifiedBy { get; set; } = string.Empty;
    }
}
