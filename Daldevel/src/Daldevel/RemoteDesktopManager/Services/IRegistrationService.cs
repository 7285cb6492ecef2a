/*
 * Declares licensing state and actions: beta, trial and remaining trial days, a settable serial,
 * an optional upgrade expiration, registration checks, licence validation, trial requests and
 * expiration labels.
 */
using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="RegistrationService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IRegistrationService : IService
    {
        bool IsBeta { get; }
        bool IsTrial { get; }
        string Serial { get; set; }
        int TrialRemainingDays { get; }
        /// <summary>
        /// Nullable, so callers must handle the case where no expiration date is present.
        /// </summary>
        DateTime? UpgradeExpiration { get; }
        void Buy();
        RegistrationStatus CheckRegistration();
        string GetExpirationLabel();
        /// <summary>
        /// This overload takes the date explicitly, which may be null, together with a subscription
        /// flag. The parameterless overload needs neither.
        /// </summary>
        string GetExpirationLabel(DateTime? date, bool isSubscription);
        /// <summary>
        /// engine defaults to null, so IsReady() can be called without an engine.
        /// </summary>
        bool IsReady(ConnectionEngine engine = null);
        bool IsValidLicense(string serial);
        void RequestTrial();
        bool ValidateEnterprise();
    }
}
