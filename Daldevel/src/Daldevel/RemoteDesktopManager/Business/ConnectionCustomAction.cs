namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An extra action a data-entry kind offers on an entry (such as copying one of its fields),
    /// available only where its condition holds.
    /// </summary>
    public class ConnectionCustomAction
    {
        private readonly Func<Connection, bool> isEnabled;
        private readonly Action<Connection> execute;

        public ConnectionCustomAction(string name, Action<Connection> execute, Func<Connection, bool> isEnabled = null)
        {
            Name = name;
            this.execute = execute;
            this.isEnabled = isEnabled;
        }

        public string Name { get; }

        public bool IsEnabled(Connection connection) => connection != null && (isEnabled == null || isEnabled(connection));

        public void Execute(Connection connection) => execute(connection);
    }
}
