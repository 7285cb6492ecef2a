namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The name ID of an entry kind: the enum name and value joined by '_' (the key of its
    /// localized text), followed by "_" and the sub type when there is one.
    /// </summary>
    public static class NameIDManager
    {
        public static string GetNameID(CredentialResolverConnectionType connectionType, string connectionSubType) => Build(connectionType, connectionSubType);

        public static string GetNameID(GroupConnectionType connectionType, string connectionSubType) => Build(connectionType, connectionSubType);

        public static string GetNameID(DataEntryConnectionType connectionType, string connectionSubType) => Build(connectionType, connectionSubType);

        public static string GetNameID(ConnectionType connectionType, string connectionSubType) => Build(connectionType, connectionSubType);

        public static string GetNameID(DocumentConnectionType connectionType, string connectionSubType) => Build(connectionType, connectionSubType);

        public static string GetNameID(SyncConnectionType connectionType, string connectionSubType) => Build(connectionType, connectionSubType);

        private static string Build<T>(T value, string connectionSubType) where T : struct, System.Enum
        {
            var nameID = typeof(T).Name + "_" + value.ToString().Replace("-", "_");
            return string.IsNullOrEmpty(connectionSubType) ? nameID : nameID + "_" + connectionSubType;
        }
    }
}
