/*
 * Checks port usage and picks random ports through the static PortManager. RandomPort defaults to
 * the range 10000 to 65535, with every exclusion flag true and checkPortInUse false.
 */
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class PortService : IPortService
	{
		public string ServiceName => "PortService";

		public bool IsPortInUse(int port) => PortManager.IsPortInUse(port);
		public int RandomPort(int fromValue = 10000, int toValue = 65535, bool excludeWellKnownPorts = true, bool excludeRegisteredPorts = true, bool excludeSessionsPorts = true, int[] excludedCustomPorts = null, bool checkPortInUse = false) => PortManager.RandomPort(fromValue, toValue, excludeWellKnownPorts, excludeRegisteredPorts, excludeSessionsPorts, excludedCustomPorts, checkPortInUse);
	}
}
