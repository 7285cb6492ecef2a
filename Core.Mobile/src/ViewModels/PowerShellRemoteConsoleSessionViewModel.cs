using System;
using System.Text;
using Core.Mobile.Enums;
using Core.Mobile.Interfaces.ViewModel;
using Core.Mobile.Models;
using Core.Mobile.StateMachines.PowerShellStateMachine;
using Daldevel.NetworkManagement.WinRM;

namespace Core.Mobile.ViewModels
{
    /// <summary>
    /// The PowerShell console screen's state: its WinRM connection, the loading indicator and the
    /// console's text, kept so that a screen opened again shows the session as it was. The screen
    /// follows <see cref="DataReceived"/> and <see cref="ConnectingStateChanged"/>.
    /// </summary>
    public class PowerShellRemoteConsoleSessionViewModel : IPowerShellRemoteConsoleSessionViewModel
    {
        private readonly StringBuilder consoleText = new StringBuilder();

        public PowerShellRemoteConsoleSessionViewModel(WinRMConnection winRmConnection)
        {
            WinRmConnection = winRmConnection;
        }

        /// <summary>
        /// A chunk for the console: text, a request for the user's input, or the restored session.
        /// </summary>
        public event EventHandler<TerminalLiveDataModel> DataReceived;

        /// <summary>
        /// The connecting screen's state: loading, done, connected, failed or disconnected.
        /// </summary>
        public event EventHandler<ConnectingStateModel> ConnectingStateChanged;

        public WinRMConnection WinRmConnection { get; set; }

        public string RunningCommandId { get; set; }

        public bool IsLoading { get; private set; }

        public string ConsoleText
        {
            get
            {
                lock (consoleText)
                {
                    return consoleText.ToString();
                }
            }
        }

        public void Load(bool showIndicator)
        {
            IsLoading = showIndicator;
            ConnectingStateChanged?.Invoke(this, new ConnectingStateModel(showIndicator ? LoadingState.OnLoad : LoadingState.OnDone, string.Empty));
        }

        public void ReceiveData(string message, bool newLine, int readonlySection = -1, bool isError = false)
        {
            var data = newLine ? message + Environment.NewLine : message;
            lock (consoleText)
            {
                consoleText.Append(data);
            }

            DataReceived?.Invoke(this, new TerminalLiveDataModel { Data = data, IsError = isError, ReadonlySection = readonlySection });
        }

        public void ShowSuccessMessage()
        {
            ConnectingStateChanged?.Invoke(this, new ConnectingStateModel(LoadingState.OnSuccess, string.Empty));
        }

        public void ShowErrorMessage(string message, ErrorReason errorReason)
        {
            IsLoading = false;
            ConnectingStateChanged?.Invoke(this, new ConnectingStateModel(errorReason == ErrorReason.FailToConnect ? LoadingState.OnError : LoadingState.OnDisconnect, message));
        }

        /// <summary>
        /// A running command waits for the user's answer to a prompt.
        /// </summary>
        public void AskForPrompt()
        {
            DataReceived?.Invoke(this, new TerminalLiveDataModel { AskForInput = true });
        }

        /// <summary>
        /// The shell waits for the user's next command.
        /// </summary>
        public void AskForCommand()
        {
            RunningCommandId = null;
            DataReceived?.Invoke(this, new TerminalLiveDataModel { AskForInput = true });
        }

        /// <summary>
        /// The session is reattached: the screen shows again all the text kept so far.
        /// </summary>
        public void RestoreSession()
        {
            DataReceived?.Invoke(this, new TerminalLiveDataModel { Data = ConsoleText, IsRestore = true });
        }
    }
}
