/*
 * Passport kind. It exports the number, names, country code and gender as one CSV row.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Data entry kind: passport.
    /// </summary>
    public class DataEntryPassportConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.Passport;

        /// <summary>
        /// PassportGender is an enum, so it exports as its member name.
        /// </summary>
        protected override string[] CsvColumns => new[] { "PassportNumber", "PassportFirstName", "PassportMiddleName", "PassportLastName", "PassportCountryCode", "PassportGender" };
    }
}
