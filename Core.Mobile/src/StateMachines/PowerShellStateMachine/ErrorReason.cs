/*
 * The two causes passed to ShowErrorMessage: a failed connection or a disconnect.
 */
namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    public enum ErrorReason
    {
        FailToConnect,
        Disconnect
    }
}
