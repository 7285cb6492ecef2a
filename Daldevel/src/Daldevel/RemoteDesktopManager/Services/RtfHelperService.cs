/*
 * Converts RTF text to plain text or to HTML by passing the string straight to RtfHelper's
 * matching static method, adding nothing.
 */
using Daldevel.RemoteDesktopManager.Business;
using System.Reactive.Subjects;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class RtfHelperService : IRtfHelperService
	{
		public string ServiceName => "RtfHelperService";

        public string ToText(string rtf)
		{
		 	return RtfHelper.ToText(rtf);
		}

		public string ToHtml(string rtf)
		{
			return RtfHelper.ToHtml(rtf);
		}
	}
}
