namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>A keyword (tag) of entries: how many entries use it and whether the entry being edited has it.</summary>
    public class Keyword
    {
        public string Name { get; set; }

        public int Count { get; set; }

        public bool IsSelected { get; set; }

        public override string ToString() => Name;
    }
}
