using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Clipboard access passed to ClipboardManager, which clears sensitive values after the delay.
    /// </summary>
    public class ClipboardService : IClipboardService
    {
        public string ServiceName => nameof(ClipboardService);

        public bool CanPaste => ClipboardManager.CanPaste;

        /// <summary>
        /// -1 until a copy has set a clear delay.
        /// </summary>
        public int CurrentClearClipboardDelay => ClipboardManager.CurrentClearClipboardDelay;

        public int DefaultClearClipboardDelay => ClipboardManager.DefaultClearClipboardDelay;

        /// <summary>
        /// ClipboardCopyMethod.None uses the method chosen in the options.
        /// </summary>
        public bool Copy(string value, bool isSensitive = false, bool showEmptyMessage = false, ClipboardCopyMethod forceMethod = ClipboardCopyMethod.None) => ClipboardManager.Copy(value, isSensitive, showEmptyMessage, forceMethod);

        public bool Copy((string value, bool isSensitive)[] properties, bool showEmptyMessage = false) => ClipboardManager.Copy(properties, showEmptyMessage);

        public string GetText() => ClipboardManager.GetText();

        public bool SetText(string text) => ClipboardManager.SetText(text);
    }
}
