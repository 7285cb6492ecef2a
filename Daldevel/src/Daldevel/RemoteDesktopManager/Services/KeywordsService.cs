/*
 * Builds keyword lists through KeywordsManager, either from a keyword string alone or from that
 * string together with a set of connections.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class KeywordsService : IKeywordsService
	{
		public string ServiceName { get { return nameof(KeywordsService); } }

		public Keyword[] GetKeywords(string currentKeywords) => KeywordsManager.GetKeywords(currentKeywords);

		/// <summary>
		/// Fixes the manager's two trailing boolean arguments to false, so callers of this service
		/// cannot set them.
		/// </summary>
		public SortableBindingList<Keyword> GetKeywords(string currentKeywords, Connection[] connections) => KeywordsManager.GetKeywords(currentKeywords, connections, false, false);
	}
}
