/*
 * Forwards each log entry, with its type, to the static LocalLogManager without buffering anything
 * here.
 */
namespace Daldevel.RemoteDesktopManager.Services
{
	/// <summary>
	/// Handle local application log
	/// </summary>
	public class LocalLogService : ILocalLogService
	{
		public string ServiceName => "LocalLogService";

		public void InsertLog(LocalLogType logType, string logMessage)
		{
			RemoteDesktopManager.Managers.LocalLogManager.InsertLog(logType, logMessage);
		}
	}
}
