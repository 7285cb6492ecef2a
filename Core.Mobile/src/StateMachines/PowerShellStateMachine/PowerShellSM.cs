/*
 * A state machine for a remote PowerShell console. It builds one instance of each state and passes
 * itself in, so states can reach the view model and each other. Control starts at Idle and flows
 * through Connecting to Success or Restore. It then loops between RunCommand, AskForInput and
 * AskForCommand, and failures go to Error.
 */
using Core.Mobile.Interfaces.ViewModel;

namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    public class PowerShellSM : StateMachine
    {
        public IPowerShellRemoteConsoleSessionViewModel PowerShellRemoteConsoleSessionViewModel { get; init; }
        public Idle IdleState { get; init; }
        public Connecting ConnectingState { get; init; }
        public Error ErrorState { get; init; }
        public Success SuccessState { get; init; }
        public Restore RestoreState { get; init; }
        public RunCommand RunCommandState { get; init; }
        public AskForInput AskForInputState { get; init; }
        public AskForCommand AskForCommandState { get; init; }
        public AskForPSCredential AskForPsCredentialState { get; init; }
        public AskForInputPSBracket AskForInputPSBracket { get; init; }
        /// <summary>
        /// The shared answer slot for the input states: they block until Release, then read it. A
        /// null makes AskForInput and AskForInputPSBracket abandon the prompt, and an empty string
        /// ends an array.
        /// </summary>
        public string InputValue { get; set; }
        public PowerShellSM(IPowerShellRemoteConsoleSessionViewModel powerShellRemoteConsoleSessionViewModel)
        {
            PowerShellRemoteConsoleSessionViewModel = powerShellRemoteConsoleSessionViewModel;
            IdleState = new Idle(this);
            ConnectingState = new Connecting(this);
            ErrorState = new Error(this);
            SuccessState = new Success(this);
            RestoreState = new Restore(this);
            RunCommandState = new RunCommand(this);
            AskForInputState = new AskForInput(this);
            AskForPsCredentialState = new AskForPSCredential(this);
            AskForInputPSBracket = new AskForInputPSBracket(this);
            AskForCommandState = new AskForCommand(this);
        }

        protected override BaseState GetInitialState()
        {
            return IdleState;
        }

        protected override BaseState GetErrorState()
        {
            return ErrorState;
        }
    }
}
