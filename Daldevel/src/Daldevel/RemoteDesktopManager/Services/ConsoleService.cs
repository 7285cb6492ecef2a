/*
 * Gives fixed answers: console mode and jump are both false, Reset does nothing, and Run returns
 * null whatever arguments it gets.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class ConsoleService : IConsoleService
	{
		public string ServiceName { get { return nameof(ConsoleService); } }

		public bool ConsoleMode => false;

		public bool IsJump => false;

		public void Reset() { }

		public int? Run(string[] args) => null;
	}
}
