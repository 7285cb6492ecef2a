/*
 * Enumerations of entry traits: connection categories and SecureCRT connection modes.
 */
namespace Daldevel.RemoteDesktopManager.Business
{
    public enum ConnectionCategory
    {
        None,
        RemoteControl
    }

    public enum SecureCRTConnectMode
    {
        Ssh2
    }
}
