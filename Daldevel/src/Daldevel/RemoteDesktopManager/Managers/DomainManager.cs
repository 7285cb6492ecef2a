namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Splits and joins user and domain names, in the forms "DOMAIN\user" and "user@domain".
    /// </summary>
    public static class DomainManager
    {
        /// <summary>
        /// Whether the user name carries a domain ("DOMAIN\user" or "user@domain").
        /// </summary>
        public static bool ContainsDomain(string username)
        {
            return SplitDomainAndUserName(username, out _, out _);
        }

        /// <summary>
        /// The user name with the domain in front ("DOMAIN\user"), unless it carries one already or
        /// no domain is given.
        /// </summary>
        public static string EnsureDomain(string userName, string domain)
        {
            userName ??= string.Empty;
            if (string.IsNullOrWhiteSpace(domain) || string.IsNullOrEmpty(userName) || ContainsDomain(userName))
            {
                return userName;
            }

            return domain.Trim() + "\\" + userName;
        }

        /// <summary>
        /// The domain part of the user name; empty when it has none.
        /// </summary>
        public static string GetDomain(string userName)
        {
            SplitDomainAndUserName(userName, out _, out string domain);
            return domain;
        }

        /// <summary>
        /// The full name "DOMAIN\user", or the user name alone when there is no domain or the user
        /// name carries one already.
        /// </summary>
        public static string GetUserFullName(string domain, string username)
        {
            return EnsureDomain(username, domain);
        }

        /// <summary>
        /// Splits "DOMAIN\user" and "user@domain"; a name without a domain comes back whole as the
        /// user name with an empty domain. Returns whether a domain was found.
        /// </summary>
        public static bool SplitDomainAndUserName(string fullUserName, out string userName, out string domain)
        {
            fullUserName ??= string.Empty;
            userName = fullUserName;
            domain = string.Empty;

            int backslash = fullUserName.IndexOf('\\');
            if (backslash > 0 && backslash < fullUserName.Length - 1)
            {
                domain = fullUserName.Substring(0, backslash);
                userName = fullUserName.Substring(backslash + 1);
                return true;
            }

            int at = fullUserName.LastIndexOf('@');
            if (backslash < 0 && at > 0 && at < fullUserName.Length - 1)
            {
                userName = fullUserName.Substring(0, at);
                domain = fullUserName.Substring(at + 1);
                return true;
            }

            return false;
        }

        /// <summary>
        /// The user name without its domain.
        /// </summary>
        public static string TrimDomain(string userName)
        {
            SplitDomainAndUserName(userName, out string user, out _);
            return user;
        }
    }
}
