/*
 * Facade for license and trial state: every property and method reads from or forwards to the
 * static RegistrationManager, and nothing is cached here. Serial is both readable and writable, so
 * setting it changes the manager's value for every caller. The class has no access modifier, so it
 * is internal to its assembly.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
    using System;
    using Daldevel.RemoteDesktopManager.Managers;

    class RegistrationService : IRegistrationService
    {
        public bool IsBeta => RegistrationManager.IsBeta;
        public bool IsTrial => RegistrationManager.IsTrial;
        public string Serial { get => RegistrationManager.Serial; set => RegistrationManager.Serial = value; }
        public string ServiceName => "RegistrationService";
        public int TrialRemainingDays => RegistrationManager.TrialRemainingDays;
        /// <summary>
        /// Null passes through unchanged when the manager has no expiration date.
        /// </summary>
        public DateTime? UpgradeExpiration => RegistrationManager.UpgradeExpiration;

        public void Buy()
        {
            RegistrationManager.Buy();
        }

        public RegistrationStatus CheckRegistration()
        {
            return RegistrationManager.CheckRegistration();
        }

        public string GetExpirationLabel()
        {
            return RegistrationManager.GetExpirationLabel();
        }

        /// <summary>
        /// This overload takes an explicit date and subscription flag. The parameterless overload
        /// leaves both to the manager.
        /// </summary>
        public string GetExpirationLabel(DateTime? date, bool isSubscription)
        {
            return RegistrationManager.GetExpirationLabel(date, isSubscription);
        }

        /// <summary>
        /// A null engine, the default, is forwarded as is.
        /// </summary>
        public bool IsReady(ConnectionEngine engine = null)
        {
            return RegistrationManager.IsReady(engine);
        }

        public bool IsValidLicense(string serial)
        {
            // The serial to check is passed as an argument, independent of the Serial property.
            return RegistrationManager.IsValidLicense(serial);
        }

        public void RequestTrial()
        {
            RegistrationManager.RequestTrial();
        }

        public bool ValidateEnterprise()
        {
            return RegistrationManager.ValidateEnterprise();
        }
    }
}
