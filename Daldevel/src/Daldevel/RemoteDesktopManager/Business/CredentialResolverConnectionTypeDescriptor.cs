using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Base of the credential kinds. The CSV export gives one row with the user name, domain and
    /// password of the entry.
    /// </summary>
    public abstract class CredentialResolverConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract CredentialResolverConnectionType ConnectionType { get; }

        public override object TypeValue => ConnectionType;

        /// <summary>
        /// The sub type an entry of this kind is created with.
        /// </summary>
        public string ConnectionSubType => SubType;

        public override string TypeID => "Credential" + ConnectionType + SubType;

        public override string SvgName => SvgNames.Credentials;

        public override ImagePaletteType ImagePaletteType => ImagePaletteType.Credential;

        public virtual string[] GetCsvColumns(Connection connection) => new[] { "UserName", "Domain", "Password" };

        public virtual int GetCsvRowCount(Connection connection) => 1;

        /// <summary>
        /// The values of row index, or null past the last row; the password stays empty unless it
        /// may be revealed.
        /// </summary>
        public virtual string[] GetCsvValues(Connection connection, bool allowRevealPassword, int index)
        {
            if (index >= GetCsvRowCount(connection))
                return null;

            var credentials = connection.Credentials;
            return new[] { credentials.UserName, credentials.Domain, allowRevealPassword ? credentials.Password : string.Empty };
        }

        protected override string GetName() => LocalizationManager.GetEnumText(ConnectionType);
    }
}
