namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The filter last applied to the to-do list.
    /// </summary>
    [Serializable]
    public class TodoFilterOption
    {
        /// <summary>
        /// Empty shows the items of every user.
        /// </summary>
        public string AssignedTo { get; set; } = string.Empty;

        public bool ShowCompleted { get; set; }
    }
}
