/*
 * Shows a loading indicator, then on a background task either resumes an existing WinRM session or
 * opens a new shell and waits for its runspace. Exit clears the indicator. Every switch out of
 * this state exits it first, so the indicator clears whether the machine goes on to Restore,
 * Success or Error.
 */
using System;
using Daldevel.NetworkManagement.WinRM;

namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    public class Connecting : BaseState
    {
        readonly PowerShellSM powerShellSm;
        public Connecting(StateMachine stateMachine) : base(stateMachine)
        {
            powerShellSm = (PowerShellSM)stateMachine;
        }

        public override void Enter(object o, System.Action callback = null)
        {
            base.Enter(o);
            
            powerShellSm.PowerShellRemoteConsoleSessionViewModel.Load(true);
            // From here on, later states run on this background task, not on the caller's thread.
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    var winRmConnection = powerShellSm.PowerShellRemoteConsoleSessionViewModel.WinRmConnection;
                    // A non-empty runspace pool id together with shell and session ids means a
                    // session already exists, so Restore is used instead of opening a shell.
                    if (winRmConnection.runspacepool_id != Guid.Empty && winRmConnection.shell_id != null && winRmConnection.session_id != null)
                    {
                        stateMachine.ChangeState(powerShellSm.RestoreState);
                        return;
                    }
                    
                    powerShellSm.PowerShellRemoteConsoleSessionViewModel.WinRmConnection.open_shell();
                    powerShellSm.PowerShellRemoteConsoleSessionViewModel.WinRmConnection.waitForRunspace();
                    stateMachine.ChangeState(powerShellSm.SuccessState);
                }
                catch (Exception ex)
                {
                    // Reason and message are set before the switch because Error.Enter reads them
                    // when it is given no exception.
                    powerShellSm.ErrorState.ErrorReason = ErrorReason.FailToConnect;
                    powerShellSm.ErrorState.Message = ex.Message;
                    powerShellSm.ChangeState(powerShellSm.ErrorState);
                }
            });
        }

        public override void Exit()
        {
            base.Exit();
            
            powerShellSm.PowerShellRemoteConsoleSessionViewModel.Load(false);
        }
    }
}
