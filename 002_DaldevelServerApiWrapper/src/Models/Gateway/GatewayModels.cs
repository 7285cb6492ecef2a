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

    // Payloads passed through as the server sends them.
    public class GatewayHealth
    {
    }

    public class GatewaySession
    {
    }

    public class TokenContainer
    {
    }

    public class RecordingTokenContainer
    {
    }
}
