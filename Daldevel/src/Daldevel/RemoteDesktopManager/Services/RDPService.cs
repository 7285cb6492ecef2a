using Core;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	/// <summary>
	/// Stateless pass-through to RDPManager; enum and integer conversions follow the manager's own
	/// mapping tables.
	/// </summary>
	public class RDPService : IRDPService
	{
		#region Properties

		/// <summary>
		/// This property return if remote desktop 6.0 is supported
		/// </summary>
		public bool IsRemoteDesktop60
		{
			// Read on every access from the manager, not cached here.
			get { return RDPManager.IsRemoteDesktop60; }
		}

		/// <summary>
		/// Return the service name
		/// </summary>
		public string ServiceName => nameof(RDPService);

		#endregion //Properties

		#region Methods

		/// <summary>
		/// Build the credential target
		/// </summary>
		/// <param name="host"></param>
		/// <returns></returns>
		public string BuildCredentialTarget(string host)
		{
			// The target format is decided entirely by RDPManager.
			return RDPManager.BuildCredentialTarget(host);
		}

		/// <summary>
		/// Returns the authentication level
		/// </summary>
		/// <param name="authenticationLevel">The authentication level</param>
		/// <returns>The authentication level mode</returns>
		public AuthentificationLevel GetAuthenticationLevel(uint authenticationLevel)
		{
			return RDPManager.GetAuthentificationLevel(authenticationLevel);
		}

		/// <summary>
		/// Gets the int value of an authentication mode
		/// </summary>
		/// <param name="authentificationLevel">The authentification mode</param>
		/// <returns>The int value of an authentication mode</returns>
		public uint GetAuthentificationLevelIntValue(AuthentificationLevel authentificationLevel)
		{
			// Performs the reverse of GetAuthenticationLevel; the two should round-trip for values
			// the manager knows.
			return RDPManager.GetAuthentificationLevelIntValue(authentificationLevel);
		}

		/// <summary>
		/// Gets the int value of the screen color config
		/// </summary>
		/// <param name="color">The screen color config</param>
		/// <returns>The screen color int</returns>
		public int GetColorIntValue(ScreenColor color)
		{
			return RDPManager.GetColorIntValue(color);
		}

		/// <summary>
		/// Gets the keyboard hook int value
		/// </summary>
		/// <param name="hook">The keyboard hook</param>
		/// <returns>The keyboard hook int value</returns>
		public int GetKeyboardHookIntValue(KeyboardHook hook)
		{
			return RDPManager.GetKeyboardHookIntValue(hook);
		}

		/// <summary>
		/// Gets a datatable of keyboard layout
		/// </summary>
		/// <returns>A datatable of keyboard layout</returns>
		public Core.DataTable GetKeyboardLayoutDataTable()
		{
			return RDPManager.GetKeyboardLayoutDataTable();
		}

		/// <summary>
		/// Gets the numeric ID of the keyboard layout associated to the layout ID
		/// </summary>
		/// <param name="layoutID">The layout ID</param>
		/// <returns>The numeric ID of the keyboard layout</returns>
		public int GetKeyboardLayoutId(string layoutID)
		{
			// Maps a string layout ID to its numeric form; unknown IDs are handled by the manager.
			return RDPManager.GetKeyboardLayoutId(layoutID);
		}

		/// <summary>
		/// Gets the keyboard layout name
		/// </summary>
		/// <param name="layoutID">The layout ID</param>
		/// <returns>The layout name</returns>
		public string GetKeyboardLayoutName(string layoutID)
		{
			return RDPManager.GetKeyboardLayoutName(layoutID);
		}

		/// <summary>
		/// Returns The plugin dlls
		/// </summary>
		public string GetRdpPluginDlls()
		{
			return RDPManager.GetRdpPluginDlls();
		}

		/// <summary>
		/// Gets the correct sound hook option from value.
		/// </summary>
		/// <param name="value">The value to find the correct sound hook from.</param>
		/// <returns>The correct <see cref="SoundHook"/></returns>
		public SoundHook GetSoundHook(int value)
		{
			// Converts a stored integer back into a SoundHook and pairs with GetSoundHookIntValue.
			return RDPManager.GetSoundHook(value);
		}

		/// <summary>
		/// Gets the sound hook int value
		/// </summary>
		/// <param name="hook">The sound hook</param>
		/// <returns>The sound hook int value</returns>
		public int GetSoundHookIntValue(SoundHook hook)
		{
			return RDPManager.GetSoundHookIntValue(hook);
		}

		/// <summary>
		/// Injects gateway settings into a connection object.
		/// </summary>
		/// <param name="connection">The connection object</param>
		/// <param name="gatewayId">The gateway ID</param>
		public void InjectGateway(Business.Connection connection, string gatewayId)
		{
			// Modifies the passed connection in place and returns nothing.
			RDPManager.InjectGateway(connection, gatewayId);
		}

		/// <summary>
		/// Converts RDPClientSpec to ClientProtocolSpec.
		/// </summary>
		public ClientSpec ToClientProtocolSpec(RDPClientSpec clientSpec)
		{
			return RDPManager.ToClientProtocolSpec(clientSpec);
		}

		#endregion //Methods
	}
}
