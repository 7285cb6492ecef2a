using System.Globalization;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The list of countries, taken from the regions of the specific cultures the platform knows,
    /// sorted by name; names and codes translate both ways.
    /// </summary>
    public static class CountryManager
    {
        private static readonly Lazy<SortableBindingList<CountryInfo>> countries = new Lazy<SortableBindingList<CountryInfo>>(LoadCountries);

        public static SortableBindingList<CountryInfo> Countries => countries.Value;

        /// <summary>
        /// The code of a country name (case is ignored); a known code is returned as its code.
        /// Empty when the name is unknown.
        /// </summary>
        public static string GetCountryCode(string countryName)
        {
            if (string.IsNullOrWhiteSpace(countryName))
            {
                return string.Empty;
            }

            countryName = countryName.Trim();
            var country = Countries.FirstOrDefault(c => string.Equals(c.Name, countryName, StringComparison.OrdinalIgnoreCase))
                          ?? Countries.FirstOrDefault(c => string.Equals(c.Code, countryName, StringComparison.OrdinalIgnoreCase));
            return country?.Code ?? string.Empty;
        }

        /// <summary>
        /// The name of a two-letter country code (case is ignored); empty when it is unknown.
        /// </summary>
        public static string GetCountryName(string countryCode)
        {
            if (string.IsNullOrWhiteSpace(countryCode))
            {
                return string.Empty;
            }

            countryCode = countryCode.Trim();
            return Countries.FirstOrDefault(c => string.Equals(c.Code, countryCode, StringComparison.OrdinalIgnoreCase))?.Name ?? string.Empty;
        }

        private static SortableBindingList<CountryInfo> LoadCountries()
        {
            var regions = new Dictionary<string, CountryInfo>(StringComparer.OrdinalIgnoreCase);
            foreach (var culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo region;
                try
                {
                    region = new RegionInfo(culture.Name);
                }
                catch (ArgumentException)
                {
                    continue;
                }

                // Only countries have a two-letter code; "001" (world) and the like are regions.
                string code = region.TwoLetterISORegionName;
                if (code.Length == 2 && char.IsLetter(code[0]) && char.IsLetter(code[1]) && !regions.ContainsKey(code))
                {
                    regions.Add(code, new CountryInfo(code.ToUpperInvariant(), region.EnglishName));
                }
            }

            return regions.Values.OrderBy(c => c.Name, StringComparer.InvariantCultureIgnoreCase).ToSortableBindingList();
        }
    }
}
