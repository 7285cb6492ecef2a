/*
 * Serves the country list and code-to-name lookups by reading from the static CountryManager; the
 * service keeps no list of its own.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class CountryService : ICountryService
	{
		public SortableBindingList<CountryInfo> Countries
		{
			get { return CountryManager.Countries; }
		}

		public string ServiceName
		{
			get
			{
				return nameof(CountryService);
			}
		}

		/// <summary>
		/// Name-to-code and code-to-name lookups go through separate manager calls, so each
		/// direction follows its own manager logic.
		/// </summary>
		public string GetCountryCode(string countryName)
		{
			return CountryManager.GetCountryCode(countryName);
		}

		public string GetCountryName(string countryCode)
		{
			return CountryManager.GetCountryName(countryCode);
		}
	}
}
