/*
 * Converts vault kinds in both directions between the hub's VaultType enum and the
 * RemoteDesktopManager VaultType enum, and tells whether a hub vault kind is shared.
 */
using System;

namespace Daldevel.Hub.Clients
{
    public static class VaultTypeExtensions
    {
        public static bool IsShared(this VaultType vaultType)
        {
            // Only SharedTeam and SharedCommon count as shared, so Local returns false here even
            // though ToRDMVaultType turns it into SharedCommon.
            return vaultType is VaultType.SharedTeam or VaultType.SharedCommon;
        }
        
        public static Clients.VaultType ToHubVaultType(this RemoteDesktopManager.VaultType vaultType)
        {
            // Only Default, SharedCommon and SharedTeam have arms, so any other value, such as a
            // cast integer, throws ArgumentOutOfRangeException.
            return vaultType switch
            {
                RemoteDesktopManager.VaultType.Default => Clients.VaultType.BuiltIn,
                RemoteDesktopManager.VaultType.SharedCommon => Clients.VaultType.SharedCommon,
                RemoteDesktopManager.VaultType.SharedTeam => Clients.VaultType.SharedTeam,
                _ => throw new ArgumentOutOfRangeException()
            };
        }

        public static RemoteDesktopManager.VaultType ToRDMVaultType(this VaultType vaultType)
        {
            // Local maps to SharedCommon, so converting Local and then back with ToHubVaultType
            // gives SharedCommon, not Local.
            return vaultType switch
            {
                VaultType.BuiltIn => RemoteDesktopManager.VaultType.Default,
                VaultType.SharedCommon => RemoteDesktopManager.VaultType.SharedCommon,
                VaultType.Local => RemoteDesktopManager.VaultType.SharedCommon,
                VaultType.SharedTeam => RemoteDesktopManager.VaultType.SharedTeam,
                _ => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
