/*
 * Keeps a fixed registry of two-factor descriptors, filled once by the static constructor: a
 * no-factor entry, then Google Authenticator, Yubikey and Duo. Find and FindByName scan that list
 * and return the first match, or null. The three validation methods each look up a descriptor with
 * Find. They differ in how they treat null info and in what decides the result: the descriptor's
 * own check in Validate and ValidateDataSourceMode, or just the IsConfigured flag in
 * ValidateServerMode.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    internal static class TwoFactorManager
    {
        /// <summary>
        /// Insertion order matters, because Find and FindByName return the first entry that
        /// matches.
        /// </summary>
        private static readonly List<BaseTwoFactorDescriptor> descriptors;

        static TwoFactorManager()
        {
            descriptors = new List<BaseTwoFactorDescriptor>();
            GoogleAuthenticatorDescriptor = new GoogleAuthenticatorTwoFactorDescriptor();
            YubikeyDescriptor = new YubikeyTwoFactorDescriptor();
            DuoDescriptor = new DuoTwoFactorDescriptor();

            descriptors.Add(new NoTwoFactorDescriptor());
            descriptors.Add(GoogleAuthenticatorDescriptor);
            descriptors.Add(YubikeyDescriptor);
            descriptors.Add((DuoDescriptor));
        }

        /// <summary>
        /// ToArray builds a new array on every read, so callers cannot add or remove registry
        /// entries through it.
        /// </summary>
        public static BaseTwoFactorDescriptor[] Descriptors => descriptors.ToArray();

        public static DuoTwoFactorDescriptor DuoDescriptor { get; private set; }

        public static GoogleAuthenticatorTwoFactorDescriptor GoogleAuthenticatorDescriptor { get; private set; }

        public static YubikeyTwoFactorDescriptor YubikeyDescriptor { get; private set; }

        public static void EditDataSourceMFA()
        {
            Daldevel.RemoteDesktopManager.Kernel.UIService.ShowWarningMessage(Properties.MsgResources.UseRDMForDesktopToAdjustThoseSettings, true);
        }

        public static BaseTwoFactorDescriptor Find(TwoFactorAuthenticationType authenticationType)
        {
            return descriptors.FirstOrDefault(descriptor => descriptor.AuthenticationType == authenticationType);
        }

        public static BaseTwoFactorDescriptor FindByName(string name)
        {
            return descriptors.FirstOrDefault(descriptor => descriptor.Name == name);
        }

        /// <summary>
        /// A null info or the None type passes without any lookup. A type with no registered
        /// descriptor fails.
        /// </summary>
        public static bool Validate(TwoFactorInfo info)
        {
            if (info == null)
                return true;

            if (info.AuthenticationType == TwoFactorAuthenticationType.None)
                return true;

            BaseTwoFactorDescriptor descriptor = Find(info.AuthenticationType);

            if (descriptor == null)
                return false;

            return descriptor.ValidateDataSourceMode(info);
        }

        /// <summary>
        /// Unlike Validate, a null info fails here. Info that is not configured passes without
        /// calling the descriptor.
        /// </summary>
        public static bool ValidateDataSourceMode(TwoFactorInfo info, BaseConnectionDataSource dataSource)
        {
            if (info == null)
                return false;

            if (info.AuthenticationType == TwoFactorAuthenticationType.None)
                return true;

            BaseTwoFactorDescriptor descriptor = Find(info.AuthenticationType);
            if (descriptor == null)
                return false;

            if (!info.IsConfigured)
                return true;

            // When a Duo entry has no username of its own, the data source's four Duo settings are
            // written into the caller's info object before it is checked. dataSource is only read
            // on this path.
            if (info.AuthenticationType == TwoFactorAuthenticationType.DuoSecurity)
            {
                if (string.IsNullOrEmpty(info.DuoUsername))
                {
                    info.DuoApiHostname = dataSource.DuoApiHostname;
                    info.DuoIntegrationKey = dataSource.DuoIntegrationKey;
                    info.DuoSecretKey = dataSource.DuoSecretKey;
                    info.DuoUsername = dataSource.DuoUsername;
                }
            }

            return descriptor.ValidateDataSourceMode(info);
        }

        /// <summary>
        /// Once the type is known, the descriptor's checks are skipped and the result is just
        /// info.IsConfigured.
        /// </summary>
        public static bool ValidateServerMode(TwoFactorInfo info)
        {
            if (info == null)
                return false;

            if (info.AuthenticationType == TwoFactorAuthenticationType.None)
                return true;

            BaseTwoFactorDescriptor descriptor = Find(info.AuthenticationType);
            if (descriptor == null)
                return false;

            return info.IsConfigured;
        }
    }
}
