namespace Daldevel.RemoteDesktopManager.Managers
{
    using System;
    using System.Linq;
    using System.Reflection;
    using Daldevel.RemoteDesktopManager.Business.DataSources;
    using Daldevel.RemoteDesktopManager.Kernel;
    using Daldevel.RemoteDesktopManager.Licensing;
    using Daldevel.RemoteDesktopManager.Properties;

    /// <summary>
    /// The registration state: the serial in use and what the licence server said about it. Only
    /// the licence server can validate a serial; nothing here makes one valid.
    /// </summary>
    public static class RegistrationManager
    {
        private static LicenseServerResponse license;

        private static RegistrationStatus status = RegistrationStatus.Unregistered;

        /// <summary>
        /// True for a beta build, named so in the product's informational version.
        /// </summary>
        public static bool IsBeta => typeof(RegistrationManager).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion.Contains("beta", StringComparison.OrdinalIgnoreCase) ?? false;

        /// <summary>
        /// True when the last check found a trial licence in force.
        /// </summary>
        public static bool IsTrial => status == RegistrationStatus.Trial;

        /// <summary>
        /// The data source the serial was taken from; empty for a serial entered in the options.
        /// </summary>
        public static Guid LicenseDatasourceID { get; set; }

        public static string Serial { get; set; }

        /// <summary>
        /// Whole days left in a trial in force, else 0.
        /// </summary>
        public static int TrialRemainingDays => IsTrial && license?.ExpirationDate != null ? Math.Max(0, (int)Math.Ceiling((license.ExpirationDate.Value - DateTime.UtcNow).TotalDays)) : 0;

        /// <summary>
        /// End of the upgrade (maintenance) period of a registered licence.
        /// </summary>
        public static DateTime? UpgradeExpiration => status == RegistrationStatus.Registered ? license?.ExpirationDate : null;

        /// <summary>
        /// Opens the store page.
        /// </summary>
        public static void Buy()
        {
            TrackingManager.OpenUrl(ApplicationManager.Descriptor.WebSiteBuy, TrackingManager.CampaignRegistration);
        }

        /// <summary>
        /// Asks the licence server about the current serial and keeps its answer.
        /// </summary>
        public static RegistrationStatus CheckRegistration()
        {
            if (string.IsNullOrWhiteSpace(Serial))
            {
                license = null;
                return status = RegistrationStatus.Unregistered;
            }

            license = Validate(Serial);
            if (!license.IsValid)
            {
                status = RegistrationStatus.Invalid;
            }
            else if (license.ExpirationDate.HasValue && license.ExpirationDate.Value < DateTime.UtcNow)
            {
                status = RegistrationStatus.Expired;
            }
            else
            {
                status = license.IsTrial ? RegistrationStatus.Trial : RegistrationStatus.Registered;
            }

            if (status != RegistrationStatus.Registered && status != RegistrationStatus.Trial)
            {
                LogManager.LogDebug("Registration: " + status + (string.IsNullOrEmpty(license.Message) ? string.Empty : " (" + license.Message + ")"));
            }

            return status;
        }

        /// <summary>
        /// The expiration label of the licence in force (trial end or upgrade end); empty without
        /// one.
        /// </summary>
        public static string GetExpirationLabel()
        {
            return GetExpirationLabel(IsTrial ? license?.ExpirationDate : UpgradeExpiration, IsTrial);
        }

        /// <summary>
        /// "Expiration date: ..." for the date, whether it ends a subscription (or trial) or only
        /// the upgrades of a perpetual licence. Empty without a date.
        /// </summary>
        public static string GetExpirationLabel(DateTime? date, bool isSubscription)
        {
            if (!date.HasValue)
            {
                return string.Empty;
            }

            return UIResources.lblExpirationDate + ": " + date.Value.ToLocalTime().ToShortDateString();
        }

        /// <summary>
        /// The signed licence the data source holds for the serial, if any.
        /// </summary>
        public static string GetSerialJwt(string serial)
        {
            if (string.IsNullOrEmpty(serial))
            {
                return null;
            }

            return ConnectionManager.DataSource?.Engine.Licenses?.FirstOrDefault(l => l.Serial == serial)?.SerialJwt;
        }

        /// <summary>
        /// Registration can be checked once the engine's data source is signed in (its licences
        /// are known then). A null engine means the current data source's.
        /// </summary>
        public static bool IsReady(ConnectionEngine engine = null)
        {
            engine ??= ConnectionManager.DataSource?.Engine;
            return engine?.DataSource != null && engine.DataSource.IsLogged;
        }

        /// <summary>
        /// Whether the licence server accepts the serial.
        /// </summary>
        public static bool IsValidLicense(string serial)
        {
            return !string.IsNullOrWhiteSpace(serial) && Validate(serial).IsValid;
        }

        /// <summary>
        /// Opens the trial request page; a trial serial comes from there.
        /// </summary>
        public static void RequestTrial()
        {
            TrackingManager.OpenUrl(ApplicationManager.Descriptor.WebSiteTrial, TrackingManager.CampaignTrial);
        }

        public static void ShowFeatureNotSupported()
        {
            UIService.ShowSupportedDataSourcesErrorMessage();
        }

        /// <summary>
        /// Uses the first serial of the engine's licences that the licence server accepts, when the
        /// current serial is not accepted.
        /// </summary>
        public static void TrySetSerial(ConnectionEngine engine)
        {
            if (engine == null || IsValidLicense(Serial))
            {
                return;
            }

            var serial = engine.Licenses?.Select(l => l.Serial).FirstOrDefault(IsValidLicense);
            if (serial != null)
            {
                Serial = serial;
                CheckRegistration();
            }
        }

        /// <summary>
        /// Fetches the signed licence (JWT) of one of the data source's serials from the licence
        /// server and stores it with the licence; a refused serial keeps what it had.
        /// </summary>
        public static void UpdateJwtLicense(BaseConnectionDataSource dataSource, string serial, bool silenceCheckRegistration = false)
        {
            var response = Validate(serial);
            var dataSourceLicense = dataSource?.Engine.Licenses?.FirstOrDefault(l => l.Serial == serial);

            if (response.IsValid && dataSourceLicense != null)
            {
                dataSourceLicense.SerialJwt = response.SerialJwt;
                dataSourceLicense.ExpirationDate = response.ExpirationDate;
            }
            else
            {
                LogManager.LogDebug("Registration: no signed licence for a serial of " + dataSource?.Name + (string.IsNullOrEmpty(response.Message) ? string.Empty : " (" + response.Message + ")"));
            }

            if (!silenceCheckRegistration)
            {
                CheckRegistration();
            }
        }

        /// <summary>
        /// True when an enterprise licence is registered.
        /// </summary>
        public static bool ValidateEnterprise()
        {
            return CheckRegistration() == RegistrationStatus.Registered && license.IsEnterprise;
        }

        private static LicenseServerResponse Validate(string serial)
        {
            var descriptor = ApplicationManager.Descriptor;
            return LicenseServer.Validate(serial, descriptor.LicenseProductName, descriptor.LicenseProductVersion);
        }
    }
}
