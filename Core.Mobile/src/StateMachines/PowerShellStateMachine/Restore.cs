/*
 * Restores an existing session in the view model, then runs the prompt command with no newline,
 * just as Success does after a fresh connection.
 */
using System;

namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    public class Restore : BaseState
    {
        private readonly PowerShellSM powerShellSm;
        
        public Restore(StateMachine stateMachine) : base(stateMachine)
        {
            powerShellSm = (PowerShellSM)stateMachine;
        }

        public override void Enter(object o, Action onEntered = null)
        {
            base.Enter(o, onEntered);
            
            powerShellSm.PowerShellRemoteConsoleSessionViewModel.RestoreSession();
            stateMachine.ChangeState(powerShellSm.RunCommandState, new RunCommandModel { Command = "prompt", NewLine = false });
        }
    }
}
