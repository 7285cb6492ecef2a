namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// A user-defined variable: its name and the text that replaces it.
    /// </summary>
    [Serializable]
    public class OptionVariable
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
