namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One line of the import selection list: folder, name, host and kind as shown, with the
    /// imported entry in <see cref="Tag"/>.
    /// </summary>
    public class ImportItem
    {
        public ImportItem(string group, string name, string host, object tag, string typeName)
        {
            Group = group ?? string.Empty;
            Name = name ?? string.Empty;
            Host = host ?? string.Empty;
            Tag = tag;
            TypeName = typeName ?? string.Empty;
        }

        public string Group { get; }

        public string Name { get; }

        public string Host { get; }

        public string TypeName { get; }

        /// <summary>
        /// The entry behind the line (a <see cref="Connection"/>).
        /// </summary>
        public object Tag { get; }

        public override string ToString() => string.IsNullOrEmpty(Group) ? Name : Group + "\\" + Name;
    }
}
