/*
 * Entered once a new shell is ready. It shows a success message, then runs the prompt command with
 * no newline, which starts the command loop.
 */
namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    public class Success : BaseState
    {
        private readonly PowerShellSM powerShellSm;
        
        public Success(StateMachine stateMachine) : base(stateMachine)
        {
            powerShellSm = (PowerShellSM)stateMachine;
        }

        public override void Enter(object o, System.Action callback = null)
        {
            base.Enter(o);
            powerShellSm.PowerShellRemoteConsoleSessionViewModel.ShowSuccessMessage();
            stateMachine.ChangeState(powerShellSm.RunCommandState, new RunCommandModel { Command = "prompt", NewLine = false });
        }
    }
}
