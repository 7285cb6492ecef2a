namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The application settings as the service layer hands them out (IOptionService.Options);
    /// implemented by <see cref="Option"/>.
    /// </summary>
    public interface IOption
    {
        string GetGlobalAddOnSettings(Guid addOnId);

        bool SaveGlobalAddOnSettings(Guid addOnId, string data);

        bool IsDebugLevel(DebugLevel level);
    }
}
