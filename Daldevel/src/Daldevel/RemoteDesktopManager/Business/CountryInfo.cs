namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A country: its two-letter ISO 3166 code and its English name.
    /// </summary>
    public class CountryInfo
    {
        public CountryInfo(string code, string name)
        {
            Code = code;
            Name = name;
        }

        public string Code { get; }

        public string Name { get; }

        public override string ToString() => Name;
    }
}
