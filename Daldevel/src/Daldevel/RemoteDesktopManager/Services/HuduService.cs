/*
 * Forwards requests for companies and passwords to the static manager, passing server and API key
 * on every call so the service holds no session of its own.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;
using System.Collections.Generic;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class HuduService : IHuduService
	{
		public string ServiceName { get { return nameof(HuduService); } }

		/// <summary>
		/// The caller's list and page number go through unchanged, so stepping through pages is
		/// driven by the caller.
		/// </summary>
		public List<HuduCompany> GetCompanies(string server, string apiKey, List<HuduCompany> companies, int pageNumber) => HuduManager.GetCompanies(server, apiKey, companies, pageNumber);

		public bool GetPassword(string server, string apiKey, HuduCredential credential) => HuduManager.GetPassword(server, apiKey, credential);

		public List<HuduCredential> GetPasswords(string server, string apiKey, string companyID, int page, List<HuduCredential> credentials) => HuduManager.GetPasswords(server, apiKey, companyID, page, credentials);
	}
}
