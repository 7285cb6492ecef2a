namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>A web session to a server management board whose sign-in page also has a "credential" password control.</summary>
    public interface IDracConnection : IWebConnection
    {
    }
}
