/*
 * Keeps one list of VPN names, under a lock, as the record of what this opener asked the device to
 * connect: Open adds a name after sending the connect intent, Close removes it before sending the
 * disconnect intent, and IsOpened and GetOpenedConnections read it. The list records requests
 * sent, not the VPN state the device reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors;

namespace Daldevel.RemoteDesktopManager.Business.VPNOpeners
{
    /// <summary>
    /// Opener of the VPN kinds the mobile app opens: it hands the VPN name and the entry's VPN
    /// credentials to the device's VPN app through an intent, and asks it to disconnect the same
    /// way. A VPN already opened under the same name is reused without a second intent.
    /// </summary>
    public class IntentVPNOpener : VPNOpener
    {
        /// <summary>
        /// Action and extra names put on the intents sent to the device's VPN app.
        /// </summary>
        public const string ActionConnect = "android.net.vpn.action.CONNECT";

        public const string ActionDisconnect = "android.net.vpn.action.DISCONNECT";

        public const string ExtraName = "name";

        public const string ExtraUserName = "username";

        public const string ExtraDomain = "domain";

        public const string ExtraPassword = "password";

        /// <summary>
        /// Names requested and not yet closed; every access holds its lock, and Open checks
        /// Contains before Add under that lock, so a name is never listed twice.
        /// </summary>
        private readonly List<string> openedNames = new List<string>();

        public IntentVPNOpener(VPNTypeDescriptor descriptor)
            : base(descriptor)
        {
        }

        public override VpnResult Open(Connection connection, OpenConnectionParameter parameter)
        {
            var result = CreateResult(connection);
            // Set before the check so both the reuse path and the new-intent path return it true.
            result.Opened = true;
            lock (openedNames)
            {
                if (openedNames.Contains(result.Name))
                {
                    // Only the reuse path sets Ready.
                    result.Ready = true;
                    return result;
                }

                // Sent inside the lock so two concurrent opens of one name send one intent; if
                // StartActivity throws, the name is not added.
                StartVpnApp(new Intent().SetAction(ActionConnect)
                    .PutExtra(ExtraName, result.Name)
                    .PutExtra(ExtraUserName, connection.VPN.UserName)
                    .PutExtra(ExtraDomain, connection.VPN.Domain)
                    .PutExtra(ExtraPassword, connection.VPN.Password));
                openedNames.Add(result.Name);
            }

            return result;
        }

        public override bool Close(string vpnName, Connection connection)
        {
            lock (openedNames)
            {
                // A null name is looked up as empty; an unknown name returns false and sends no
                // intent.
                if (!openedNames.Remove(vpnName ?? string.Empty))
                    return false;
            }

            // Sent after the lock is released, once the name is already off the list.
            StartVpnApp(new Intent().SetAction(ActionDisconnect).PutExtra(ExtraName, vpnName));
            return true;
        }

        public override bool IsOpened(Connection connection)
        {
            lock (openedNames)
            {
                // Matches on the entry's VPNName, the same value CreateResult gave as the key in
                // Open.
                return openedNames.Contains(connection.VPN.VPNName);
            }
        }

        public override OpenedConnection[] GetOpenedConnections()
        {
            lock (openedNames)
            {
                // The array is built inside the lock, so callers get a snapshot.
                return openedNames.Select(name => new OpenedConnection(name, Application)).ToArray();
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the app context is null.
        /// </summary>
        private static void StartVpnApp(Intent intent)
        {
            (global::Android.App.Application.Context ?? throw new InvalidOperationException("No Android context.")).StartActivity(intent);
        }
    }
}
