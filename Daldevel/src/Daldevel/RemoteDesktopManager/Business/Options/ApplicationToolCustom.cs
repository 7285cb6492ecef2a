namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// A tool the user added to the tools menu: a program started with arguments.
    /// </summary>
    [Serializable]
    public class ApplicationToolCustom
    {
        public string Arguments { get; set; }

        public string Command { get; set; }

        public Guid ID { get; set; } = Guid.NewGuid();

        public string Name { get; set; }
    }
}
