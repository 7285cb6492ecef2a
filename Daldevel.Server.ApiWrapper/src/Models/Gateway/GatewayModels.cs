namespace Daldevel.Server.ApiWrapper.Models.Gateway
{
    /// <summary>
    /// A gateway known to the server.
    /// </summary>
    public class Gateway
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>Whether a gateway answers.</summary>
    public class GatewayHealth
    {
        public bool IsHealthy { get; set; }

        public string Name { get; set; }
    }

    /// <summary>A session opened through a gateway.</summary>
    public class GatewaySession
    {
        public Guid ConnectionID { get; set; }

        public string UserName { get; set; }
    }

    /// <summary>The token that lets a client open a session through a gateway.</summary>
    public class TokenContainer
    {
        public string Token { get; set; }
    }

    public class RecordingTokenContainer
    {
    }
}
