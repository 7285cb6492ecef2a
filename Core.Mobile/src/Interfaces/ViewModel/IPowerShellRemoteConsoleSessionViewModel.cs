/*
 * Contract for a PowerShell remote console view model. It holds the WinRM connection and the
 * running command id, and it accepts output text, prompt and command requests, session restore,
 * and success or error notices tagged with an ErrorReason.
 */
using Core.Mobile.StateMachines.PowerShellStateMachine;
using Daldevel.NetworkManagement.WinRM;

namespace Core.Mobile.Interfaces.ViewModel
{
    public interface IPowerShellRemoteConsoleSessionViewModel
    {
        WinRMConnection WinRmConnection { get; set; }

        string RunningCommandId { get; set; }

        void Load(bool showIndicator);

        void ReceiveData(string message, bool newLine, int readonlySection = -1, bool isError = false);

        void ShowSuccessMessage();

        void ShowErrorMessage(string message, ErrorReason errorReason);

        void AskForPrompt();

        void AskForCommand();

        void RestoreSession();
    }
}
