/*
 * The initial state, which only moves straight on to Connecting when it is entered.
 */
namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    public class Idle : BaseState
    {
        public Idle(StateMachine stateMachine) : base(stateMachine)
        {
        }

        public override void Enter(object o, System.Action callback = null)
        {
            base.Enter(o);
            stateMachine.ChangeState(((PowerShellSM)stateMachine).ConnectingState);
        }
    }
}
