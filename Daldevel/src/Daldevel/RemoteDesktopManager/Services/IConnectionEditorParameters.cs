namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// What the entry editor opens and how; see <see cref="ConnectionEditorParameters"/>.
    /// </summary>
    public interface IConnectionEditorParameters
    {
        string ActionTag { get; set; }
        bool CanChangeType { get; set; }
        Business.Connection Connection { get; set; }
        ConnectionEditMode ConnectionEditMode { get; set; }
        ConnectionOverrideMode ConnectionOverrideMode { get; set; }
        string FragmentListenerTag { get; set; }
        bool IsModal { get; set; }
        bool IsMyDefaultCredentialsMode { get; set; }
        bool IsMyDefaultPrivateKeyMode { get; set; }
        bool IsMyDefaultPrivilegedAccountMode { get; set; }
        bool IsNew { get; set; }
        bool ShowGeneralTab { get; set; }
        bool ShowSidebar { get; set; }
    }

    /// <summary>
    /// What the entry editor returns; see <see cref="ConnectionEditorResult"/>.
    /// </summary>
    public interface IConnectionEditorResult
    {
        bool Edited { get; set; }
    }
}
