/*
 * Shows an error through the view model. An exception passed in, as StateMachine.ChangeState
 * passes when a transition throws, is shown as a Disconnect. Otherwise the ErrorReason and Message
 * set beforehand are used.
 */
using System;

namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    public class Error : BaseState
    {
        readonly PowerShellSM powerShellSm;
        public ErrorReason ErrorReason { get; set; }
        public string Message { get; set; }
        public Error(StateMachine stateMachine) : base(stateMachine)
        {
            powerShellSm = (PowerShellSM)stateMachine;
        }
        public override void Enter(object o, System.Action callback = null)
        {
            base.Enter(o);

            if (o is Exception ex)
            {
                powerShellSm.PowerShellRemoteConsoleSessionViewModel.ShowErrorMessage(ex.Message, StateMachines.PowerShellStateMachine.ErrorReason.Disconnect);
                return;
            }

            powerShellSm.PowerShellRemoteConsoleSessionViewModel.ShowErrorMessage(Message, ErrorReason);
        }
    }
}
