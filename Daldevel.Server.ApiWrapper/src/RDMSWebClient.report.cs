/*
 * Sends an issue report to the report-an-issue route by POST and returns the server's result. The
 * sync wrapper goes through RunSynchronous.
 */
using System;
using System.Threading.Tasks;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Shared.Models;
using RemoteDesktopManager.Business.Shared.Models;

namespace Daldevel.Server.ApiWrapper
{
	public partial class RDMSWebClient
	{
		public BaseResultEntity ReportAnIssue(Issue issue)
		{
			return this.RunSynchronous(this.ReportAnIssueAsync(issue));
		}

		public async Task<BaseResultEntity> ReportAnIssueAsync(Issue issue)
		{
			return await this.PostRequest("report-an-issue", issue).ConfigureAwait(false);
		}
	}
}
