/*
 * Starts a command over WinRM and keeps receiving output until it is done, cancelled or its id is
 * cleared, writing stderr and stdout to the console. A host call enters AskForInput without
 * exiting this state, so prompt handling runs nested inside this loop and the loop then continues.
 * A command id still set after the loop is terminated. That sends the machine through AskForInput
 * on to AskForCommand.
 */
using System;
using Core.Mobile.Interfaces.ViewModel;
using Daldevel.NetworkManagement.WinRM;

namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    public class RunCommand : BaseState
    { 
        private readonly PowerShellSM powerShellSm;
        private readonly IPowerShellRemoteConsoleSessionViewModel viewModel;
        /// <summary>
        /// Set by CancelCommand and checked on each loop pass; TerminateCommand clears it.
        /// </summary>
        private bool flagForCancel;
        public RunCommand(StateMachine stateMachine) : base(stateMachine)
        {
            powerShellSm = (PowerShellSM)stateMachine;
            viewModel = powerShellSm.PowerShellRemoteConsoleSessionViewModel;
        }

        public override void Enter(object o, System.Action callback = null)
        {
            base.Enter(o);
            
             var runCommandModel = o as RunCommandModel;
            
            viewModel.RunningCommandId = viewModel.WinRmConnection.run_command(runCommandModel.Command, true);
            var output = new WinRMCommandOutput();
            while (!output.done &&
                   viewModel.RunningCommandId != null &&
                   !flagForCancel)
            {
                // Cleared on each pass so that only this receive's output is written.
                output.stdout = string.Empty;
                output.stderr = null;
    
                if (viewModel.RunningCommandId == null) break;
    
                viewModel.WinRmConnection.receive(viewModel.RunningCommandId, output);
    
                if (output.hostCall != null)
                {
                    // The callback swaps in a fresh output object, so the checks below do not see
                    // this host call or its text again.
                    powerShellSm.ChangeState(powerShellSm.AskForInputState, output, shouldExit: false, callback: () =>
                    {
                        output = new WinRMCommandOutput();
                    });
                }

                if (output.stderr != null)
                {
                    WriteOutput(output.stderr, runCommandModel.NewLine, true);
                }

                if (output.stdout?.Length > 0)
                {
                    WriteOutput(output.stdout, runCommandModel.NewLine, false);
                }
            }

           
            // Both a finished command and a cancelled one reach here with the id still set.
            if (viewModel.RunningCommandId != null)
            {
                TerminateCommand();
            }
        }
        
        public void CancelCommand() => flagForCancel = true;

        public void TerminateCommand()
        {
            viewModel.WinRmConnection.terminate_command(viewModel.RunningCommandId);
            viewModel.RunningCommandId = null;
            flagForCancel = false;
            powerShellSm.ChangeState(powerShellSm.AskForInputState);
        }
        
        private void WriteOutput(string output, bool newLine, bool isError)
        {
            var psObject = viewModel.WinRmConnection.parsePsObject(output);
            foreach (var msg in psObject.Props)
                viewModel.ReceiveData(msg.GetValue()?.ToString() ?? string.Empty, newLine, isError: isError);
        }
    }

    public class RunCommandModel
    {
        public string Command { get; set; }
        /// <summary>
        /// Defaults to true; Success and Restore set it to false for the prompt command.
        /// </summary>
        public bool NewLine { get; set; } = true;
    }

}
