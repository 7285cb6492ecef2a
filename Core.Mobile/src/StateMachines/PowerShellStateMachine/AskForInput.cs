/*
 * Handles a PowerShell host prompt raised while a command runs. The prompt's first two entries are
 * written out, then its fields are walked in order. Credential and array fields are handed to
 * their own states, which send their own answers and switch back here without re-entering, so the
 * loop resumes. Every other field is asked at the console and answered on its own. Entering
 * without command output sends the machine on to AskForCommand.
 */
using System.Threading;
using Core.Mobile.Interfaces.ViewModel;
using Daldevel.NetworkManagement.WinRM;

namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    public class AskForInput : BaseState
    {
        readonly PowerShellSM powerShellSM;
        readonly IPowerShellRemoteConsoleSessionViewModel viewModel;
        /// <summary>
        /// Starts unsignaled; Release sets it, and HandlePrompt resets it before each wait.
        /// </summary>
        readonly ManualResetEvent mre = new(false);
        public AskForInput(StateMachine stateMachine) : base(stateMachine)
        {
            powerShellSM = (PowerShellSM)stateMachine;
            viewModel = powerShellSM.PowerShellRemoteConsoleSessionViewModel;
        }

        public override void Enter(object o, System.Action callback = null)
        {
            base.Enter(o);

            // Only receive output carries a host call. Entering with anything else, as
            // TerminateCommand does with no object, falls through to AskForCommand.
            if (o is WinRMCommandOutput output)
            {
                var hostCall = (output.hostCall.Props[0] as Daldevel.NetworkManagement.WinRM.Models.PSObject);
                // Only host calls whose method is Prompt are handled. Any other call returns with
                // no state change and no callback.
                if (hostCall.getProperty("mi").ToString() == "Prompt")
                {
                    var msg = hostCall.getProperty("mp") as Daldevel.NetworkManagement.WinRM.Models.PSObject;
                    HandlePrompt(viewModel.RunningCommandId, msg);
                    // Runs after all fields are handled, or after a null input aborts.
                    // RunCommand's callback uses it to swap in a fresh output object.
                    callback?.Invoke();
                }
                return;
            }
            
            powerShellSM.ChangeState(powerShellSM.AskForCommandState);
        }
     
        public override void Release()
        {
            base.Release();
            mre.Set();
        }

        void HandlePrompt(string commandId, Daldevel.NetworkManagement.WinRM.Models.PSObject promptObj)
        {
            // Expects at least three entries: two text lines, then the list of field descriptions.
            var prompts = promptObj.LST;
            viewModel.ReceiveData(prompts[0].GetValue()?.ToString() ?? string.Empty, true);
            viewModel.ReceiveData(prompts[1].GetValue()?.ToString() ?? string.Empty, true);

            var properties = prompts[2].GetValue() as Daldevel.NetworkManagement.WinRM.Models.PSObject;
            if (properties?.LST != null)
            {
                foreach (var promptProp in properties.LST)
                {
                    var promptPropObj = (promptProp as Daldevel.NetworkManagement.WinRM.Models.PSObject);
                    var type = (promptPropObj.getProperty("parameterTypeFullName")).ToString();
                    // AskForPSCredential collects a username and password, sends them and returns
                    // here without Enter, so the foreach carries on.
                    if (type == "System.Management.Automation.PSCredential")
                    {
                        powerShellSM.ChangeState(powerShellSM.AskForPsCredentialState, promptPropObj);
                        continue;
                    }
                    // Array types, for example System.String[], are collected one line per element
                    // by AskForInputPSBracket.
                    if (type.EndsWith("[]"))
                    {
                        powerShellSM.ChangeState(powerShellSM.AskForInputPSBracket, promptPropObj);
                        continue;
                    }
                    
                    var obj = new System.Collections.Hashtable();

                    viewModel.ReceiveData(promptPropObj.getProperty("name") + ": ", false);
                    // Reset before asking so an earlier Release does not let this wait pass
                    // straight through, and an answer given at once is not lost.
                    mre.Reset();
                    viewModel.AskForPrompt();
                    // Blocks this thread until Release sets the event.
                    mre.WaitOne();

                    // A null input abandons the remaining fields without answering them.
                    if (powerShellSM.InputValue == null) return;

                    var val =  new Daldevel.NetworkManagement.WinRM.Models.PSString()
                    {
                        Name = "Value",
                        Value = powerShellSM.InputValue
                    };

                    obj.Add(promptPropObj.getProperty("name"), val);
                    // Each plain field is sent at once as a one-entry table of name to PSString.
                    viewModel.WinRmConnection.send_prompt_response(commandId, obj);
                }    
            }
        }
    }
}
