/*
 * On entry, this state asks the console view model to request the next command. RunCommand then
 * moves the machine to the run-command state with that text and its newline flag.
 */
using System;

namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    public class AskForCommand : BaseState
    {
        readonly PowerShellSM powerShellSM;
        public AskForCommand(StateMachine stateMachine) : base(stateMachine)
        {
            powerShellSM = (PowerShellSM)stateMachine;
        }

        public override void Enter(object o, Action callback = null)
        {
            // The callback is not forwarded, so any callback passed to this state is never
            // invoked.
            base.Enter(o);

            powerShellSM.PowerShellRemoteConsoleSessionViewModel.AskForCommand();
        }

        public void RunCommand(string command, bool newLine) =>
            stateMachine.ChangeState(powerShellSM.RunCommandState, new RunCommandModel() { Command = command, NewLine = newLine });
    }
}
