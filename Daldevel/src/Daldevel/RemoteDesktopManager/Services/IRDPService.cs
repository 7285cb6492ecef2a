/*
 * Declares RDP helper conversions between enums and their numeric values, keyboard layout lookups
 * by string ID, credential target building, gateway injection into a connection and mapping a
 * client spec to a protocol spec.
 */
using Core;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Contract of <see cref="RDPService"/>, registered in and resolved from <see cref="ServiceContainer"/>.
    /// </summary>
    public interface IRDPService : IService
    {
        bool IsRemoteDesktop60 { get; }
        string BuildCredentialTarget(string host);
        /// <summary>
        /// This method and the next convert in opposite directions between uint and
        /// AuthentificationLevel; their differing spellings must be used exactly as written.
        /// </summary>
        AuthentificationLevel GetAuthenticationLevel(uint authenticationLevel);
        uint GetAuthentificationLevelIntValue(AuthentificationLevel authentificationLevel);
        int GetColorIntValue(ScreenColor color);
        int GetKeyboardHookIntValue(KeyboardHook hook);
        Core.DataTable GetKeyboardLayoutDataTable();
        int GetKeyboardLayoutId(string layoutID);
        string GetKeyboardLayoutName(string layoutID);
        string GetRdpPluginDlls();
        /// <summary>
        /// GetSoundHook and GetSoundHookIntValue likewise map between int and SoundHook both ways.
        /// </summary>
        SoundHook GetSoundHook(int value);
        int GetSoundHookIntValue(SoundHook hook);
        void InjectGateway(Business.Connection connection, string gatewayId);
        ClientSpec ToClientProtocolSpec(RDPClientSpec clientSpec);
    }
}
