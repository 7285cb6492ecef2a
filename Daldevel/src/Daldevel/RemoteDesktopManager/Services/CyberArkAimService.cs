/*
 * Hands a parameter object to the manager and returns its password result, with no state or checks
 * in between.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class CyberArkAimService : ICyberArkAimService
	{
		public string ServiceName
		{
			get
			{
				return nameof(CyberArkAimService);
			}
		}

		public CyberArkAimPassword GetPassword(CyberArkAimParameter parameters)
		{
			// This uses the manager's web-request variant of the lookup.
			return CyberArkAimManager.GetPasswordViaHttpWebRequest(parameters);
		}
	}
}
