namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The user's choice for one session tool: shown or hidden.
    /// </summary>
    [Serializable]
    public class OptionSessionTool
    {
        public string ID { get; set; }

        public bool Visible { get; set; } = true;
    }
}
