namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A window that lists entries and has a current folder.
    /// </summary>
    public interface IConnectionSource
    {
        /// <summary>
        /// The full path of the selected folder; empty when none is selected.
        /// </summary>
        string CurrentGroup { get; }
    }
}
