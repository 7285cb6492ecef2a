namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A folder of the user's own (such as a favorites folder) that lists entries by ID.
    /// </summary>
    public interface ICustomConnectionFolder
    {
        string Name { get; }

        /// <summary>
        /// The IDs of the entries in the folder, as strings.
        /// </summary>
        List<string> IDs { get; }
    }
}
