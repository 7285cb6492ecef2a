namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>A named value of a data entry list (alarm codes, door codes, other fields).</summary>
    [Serializable]
    public class DataEntryItem
    {
        public string Name { get; set; } = string.Empty;

        public string Value { get; set; } = string.Empty;
    }
}
