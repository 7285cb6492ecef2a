using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.Cloud;
using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Synchronizer importing the instances of an Amazon EC2 account: the entry's user name is the
    /// access key ID, its password the secret key and its host the region. Each instance that is
    /// not terminated becomes an RDP entry in the synchronizer's folder, matched on later runs by
    /// name among the entries this synchronizer created. An entry whose instance is gone is moved
    /// when a mismatch folder is set, else expired when an expiration message is set, else deleted.
    /// </summary>
    public class EC2SyncDescriptor : SyncTypeDescriptor
    {
        public override SyncConnectionType ConnectionType => SyncConnectionType.EC2;

        public override bool SupportTemplateGroup => true;

        public override void Sync(SyncConnectionResult result, Connection connection)
        {
            EC2Instance[] instances;
            try
            {
                instances = EC2HostListService.DescribeInstances(connection.HostUserName, connection.HostPassword, connection.Host);
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                if (!connection.Sync.IsSilent)
                    UIService.ShowErrorMessage(Name, ex.Message, false);
                return;
            }

            var source = connection.ID.ToString();
            var owned = EngineCurrencyManager.FromConnection(connection).Connections
                .Where(c => c.CreationSource == source)
                .ToList();
            var action = new SyncConnectionAction(connection);
            var found = new HashSet<Connection>();

            foreach (var instance in instances.Where(i => !string.Equals(i.State, "terminated", StringComparison.OrdinalIgnoreCase)))
            {
                var name = string.IsNullOrEmpty(instance.Name) ? instance.InstanceId : instance.Name;
                var existing = owned.FirstOrDefault(c => c.Name == name);
                if (existing == null)
                {
                    action.NewConnections.Add(new Connection
                    {
                        ConnectionType = Daldevel.RemoteDesktopManager.ConnectionType.RDPConfigured,
                        Name = name,
                        Host = instance.PublicDnsName,
                        Group = connection.Group,
                        CreationSource = source,
                    });
                    continue;
                }

                found.Add(existing);
                if (existing.Host != instance.PublicDnsName)
                {
                    var updated = existing.Clone(keepID: true);
                    updated.Host = instance.PublicDnsName;
                    action.UpdatedConnections.Add(updated);
                }
            }

            foreach (var missing in owned.Where(c => !found.Contains(c)))
            {
                if (!string.IsNullOrEmpty(connection.Sync.EntryMismatchDestinationGroup))
                    action.MovedConnections.Add(missing);
                else if (!string.IsNullOrEmpty(connection.Sync.EntryMismatchExpirationMessage))
                    action.ExpiredConnections.Add(missing);
                else
                    action.DeletedConnections.Add(missing);
            }

            result.AddAction(action);
        }
    }
}
