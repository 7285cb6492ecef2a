using Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using System;
using System.Security;

namespace Daldevel.RemoteDesktopManager.Services.Managers
{
	/// <summary>
	/// Keeps the quick-connect history in OptionExtension and opens ad-hoc connections from a
	/// QuickConnectParameter.
	/// </summary>
	public static class QuickConnectManager
	{
		#region Methods

		public static void Add(QuickConnectParameter parameter)
		{
			string hostName = parameter.HostName;
			// NullToEmpty lets a null host name through the check; blank or whitespace names are
			// never recorded.
			if (string.IsNullOrEmpty(hostName.NullToEmpty().Trim()))
			{
				return;
			}
			// A maximum below 1 turns history off entirely; nothing is saved.
			if (OptionManager.Options.QuickConnectMaxItem < 1)
			{
				return;
			}
			// Removing before inserting keeps each host once and moves it to the front, most
			// recent first.
			OptionManager.OptionExtension.QuickConnect.Remove(hostName);
			OptionManager.OptionExtension.QuickConnect.Insert(0, hostName);
			// The list is trimmed to the option value, so a maximum of 10 keeps up to 10 entries,
			// dropping the oldest from the end.
			while (OptionManager.OptionExtension.QuickConnect.Count > OptionManager.Options.QuickConnectMaxItem)
			{
				OptionManager.OptionExtension.QuickConnect.RemoveAt(OptionManager.OptionExtension.QuickConnect.Count - 1);
			}
			OptionManager.SaveOptionExtension();
		}

		/// <summary>
		/// Perform quick connect based on the specified paramters
		/// </summary>
		/// <param name="parameter">The <see cref="QuickConnectParameter"/> class instance that contains all the required information to perform quick connect</param>
		/// <returns>True if the connection was successful, otherwise False.</returns>
		public static bool QuickConnect(QuickConnectParameter parameter)
		{
			if (parameter == null)
			{
				return false;
			}

			Business.Connection connection;
			OpenConnectionMode mode = parameter.ConnectionMode;

			// The type is matched case-sensitively; any unknown value is treated as a template
			// name.
			switch (parameter.QuickConnectType)
			{
				case "RDP":
					connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.RDP, true);
					break;
				case "ARD":
					connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.ARD, true);
					break;
				case "VNC":
					connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.VNC, true);
					break;
				case "WEB":
					connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.WEB, true);
					if (!parameter.HostName.StartsWith("http", StringComparison.OrdinalIgnoreCase))
					{
						parameter.HostName = "http://" + parameter.HostName;
					}
					break;
				case "SSH":
					connection = ConnectionManager.CreateConnectionDynamicInstance(ConnectionType.SSHShell, true);
					break;
				default:
					// A supplied Connection takes precedence over the template lookup, and the
					// requested mode is replaced by Normal.
					connection = parameter.Connection ?? TemplateManager.CreateFromTemplate(parameter.QuickConnectType);
					mode = OpenConnectionMode.Normal;
					break;
			}

			// The dynamic-instance path can also reach this when creation returns null, and it
			// shows the template error message.
			if (connection == null)
			{
				UIService.ShowErrorMessage(MsgResources.UnableToFindTheSelectedTemplate);
				return false;
			}

			// Always set HostWithPort, if the connection is a webbrowser, we need to set the Url, since "WebBrowserUseHostWithPort" is true by default
			// So, we always need to set the Host too.
			if (!connection.HostWithPort.NullToEmpty().Contains("$QUICK_CONNECT$") && !connection.Template.KeepTemplateHostOnQuickConnect)
			{
				// If we have the same case, we are on WEB and the user is not using his quickconnect, so no need to check this for coherence
				if (!(connection.ConnectionType == ConnectionType.WEB && connection.WebBrowserUrl.NullToEmpty().Contains("$QUICK_CONNECT$")))
				{
					connection.HostWithPort = parameter.HostName;
				}
			}
			// We need to set the quick connect value, since we can have a templated pointing to theses values.
			connection.QuickConnectValue = parameter.HostName;

			// With a prefix "QC-" and host "srv1", the name becomes "QC-srv1".
			if (!string.IsNullOrEmpty(OptionManager.Options.QuickConnectPrefix))
			{
				connection.Name = OptionManager.Options.QuickConnectPrefix + parameter.HostName;
			}
			else
			{
				connection.Name = parameter.HostName;
			}

			// A credential ID takes precedence; domain, user and password are then ignored even if
			// provided.
			if (!string.IsNullOrEmpty(parameter.CredentialID))
			{
				connection.CredentialConnectionID = parameter.CredentialID;
				if (!string.IsNullOrEmpty(parameter.DynamicCredentialID))
				{
					connection.CredentialDynamicValue = parameter.DynamicCredentialID;
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(parameter.Domain))
				{
					connection.HostDomain = parameter.Domain;
				}
				if (!string.IsNullOrEmpty(parameter.UserName))
				{
					connection.HostUserName = parameter.UserName;
				}
				if (!StringUtils.IsNullOrEmpty(parameter.Password))
				{
					// The secure password is turned into a plain string when it is stored on the
					// connection.
					connection.HostPassword = StringUtils.FromSecureString(parameter.Password);
				}
			}

			// Setting a gateway forces custom profile usage and always-on gateway use.
			if (!string.IsNullOrEmpty(parameter.RDGateway))
			{
				connection.RDP.GatewayHostname = parameter.RDGateway;
				connection.RDP.GatewayProfileUsageMethod = RDPGatewayProfileUsageMethod.Custom;
				connection.RDP.GatewayUsageMethod = RDPGatewayUsageMethod.Always;
			}

			// Zero or negative ports leave the template's port unchanged.
			if (parameter.Port > 0)
			{
				connection.HostPort = parameter.Port;
			}

			if (!string.IsNullOrEmpty(parameter.TabTitle))
			{
				connection.TabTitle = parameter.TabTitle;
			}

			// History is updated only after the open call, so this step is skipped if
			// OpenConnection throws.
			ConnectionManager.OpenConnection(connection, mode);
			Add(parameter);
			return true;
		}

		#endregion
	}
}
