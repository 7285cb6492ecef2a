namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// Marks settings whose values may be AppConfig, that is left to the application-level
    /// configuration instead of being fixed for this user; implemented by <see cref="Option"/>.
    /// </summary>
    public interface IAppConfigOptions
    {
    }
}
