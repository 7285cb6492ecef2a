namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="ClipboardService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IClipboardService : IService
    {
        bool CanPaste { get; }
        int CurrentClearClipboardDelay { get; }
        int DefaultClearClipboardDelay { get; }
        bool Copy(string value, bool isSensitive = false, bool showEmptyMessage = false, ClipboardCopyMethod forceMethod = ClipboardCopyMethod.None);
        bool Copy((string value, bool isSensitive)[] properties, bool showEmptyMessage = false);
        string GetText();
        bool SetText(string text);
    }
}
