/*
 * Holds a gateway's id, metadata and settings. Building from a Gateway copies its id, metadata and
 * audit value, while the Gateway property and both keys stay unset.
 */
using System;
using Daldevel.Hub.Clients;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.Hub.Core
{
    public class HubDecryptedGateway
    {
        public HubDecryptedGateway()
        {
        }

        public HubDecryptedGateway(Gateway gateway)
        {
            // Settings is created only by this constructor, so an instance made with the
            // parameterless one has null Settings until a caller assigns it.
            Settings = new HubDecryptedGatewaySettings();
            Settings.Audit = gateway.Audit;
            Id = gateway.Id;
            Metadata = gateway.Metadata;
        }

        public DaldevelGateway? Gateway { get; set; }

        public Guid Id { get; set; }
        public GatewayMetadata? Metadata { get; set; }
        
        public HubDecryptedGatewaySettings? Settings { get; set; }
    }

    public class HubDecryptedGatewaySettings
    {
        public Clients.Audit Audit { get; set; }
        
        public string? PrivateKey { get; set; }

        public string PublicKey { get; set; }
    }
}
