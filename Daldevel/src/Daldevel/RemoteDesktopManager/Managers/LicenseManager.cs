namespace Daldevel.RemoteDesktopManager.Managers
{
    using System.Linq;
    using Daldevel.RemoteDesktopManager.Business.Entities;

    /// <summary>
    /// Picks the serial to use from a data source's licences. It only chooses a serial; the
    /// licence server decides whether it is valid (see <see cref="RegistrationManager"/>).
    /// </summary>
    public static class LicenseManager
    {
        /// <summary>
        /// The serial of the engine's licences, else the one entered in the options.
        /// </summary>
        public static string GetSerial(ConnectionEngine engine)
        {
            return engine?.Licenses?.FirstOrDefault(l => !string.IsNullOrEmpty(l.Serial))?.Serial ?? RegistrationManager.Serial;
        }

        /// <summary>
        /// The licence the signed-in user holds on the current data source (the server lists the
        /// user's own licences): the first one not expired, else the first one; null without a
        /// user.
        /// </summary>
        public static DataSourceLicense GetUserSerial(UserEntity user)
        {
            var licenses = ConnectionManager.DataSource?.Engine.Licenses;
            if (user == null || licenses == null)
            {
                return null;
            }

            return licenses.FirstOrDefault(l => !l.IsExpired && !string.IsNullOrEmpty(l.Serial)) ?? licenses.FirstOrDefault();
        }
    }
}
