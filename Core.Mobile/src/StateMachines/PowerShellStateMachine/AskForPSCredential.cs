/*
 * Collects a username and a password at the console and answers a PowerShell credential prompt
 * field with them. Each value is read the same way: reset the event, ask the view model for input,
 * block until Release sets it, then take InputValue. The password is encrypted by the WinRM
 * connection and Base64-encoded before it goes into a serialized PSCredential object keyed by the
 * field name. After sending, the state switches back to AskForInput without entering it.
 */
using System;
using System.Collections;
using System.Threading;
using Core.Mobile.Interfaces.ViewModel;
using Daldevel.NetworkManagement.WinRM.Models;

namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    public class AskForPSCredential : BaseState
    {
        readonly PowerShellSM powerShellSM;
        readonly IPowerShellRemoteConsoleSessionViewModel viewModel;
        readonly ManualResetEvent mre = new(false);
        public AskForPSCredential(StateMachine stateMachine) : base(stateMachine)
        {
            powerShellSM = (PowerShellSM)stateMachine;
            viewModel = powerShellSM.PowerShellRemoteConsoleSessionViewModel;
        }

        public override void Enter(object o, System.Action callback = null)
        {
            base.Enter(o);
            var obj = new System.Collections.Hashtable();

            viewModel.ReceiveData("Username: ", false);
            mre.Reset();
            viewModel.AskForPrompt();
            // Blocks until Release; the reset just before it keeps an earlier Release from letting
            // this wait pass at once.
            mre.WaitOne();

            var username = powerShellSM.InputValue;

            viewModel.ReceiveData("Password: ", false);
            mre.Reset();
            viewModel.AskForPrompt();
            mre.WaitOne();

            var password = powerShellSM.InputValue;
            // encryptSecureString returns bytes, and Base64 turns them into the string that the
            // secure-string property holds.
            var corePasswordValue = Convert.ToBase64String(viewModel.WinRmConnection.encryptSecureString(password));
            // The type names list PSCredential and then System.Object, so the object is typed as a
            // credential in PowerShell's serialized form.
            var credObject = new PSObject
            {
                Name = "Value",
                TypeNames = new PSTypeNames 
                {
                    Names = new string[] 
                    {
                        "System.Management.Automation.PSCredential", "System.Object"
                    }
                },
                toString = "System.Management.Automation.PSCredential",
                Props = new PSProperty[] 
                {
                    new PSString 
                    { 
                        Name = "UserName", 
                        Value = username
                    }, 
                    new PSSecureString 
                    { 
                        Name = "Password", 
                        Value = corePasswordValue
                    }
                }
            };
            
            // o is the field description passed on by AskForInput, and its name keys the response
            // table.
            var promptObj = o as Daldevel.NetworkManagement.WinRM.Models.PSObject;
            obj.Add(promptObj.getProperty("name"), credObject);
            
            viewModel.WinRmConnection.send_prompt_response(viewModel.RunningCommandId, obj);
            // Returns to AskForInput without Enter so its loop over the prompt's fields carries on.
            powerShellSM.ChangeState(powerShellSM.AskForInputState, shouldEnter: false);
        }

        public override void Release()
        {
            base.Release();
            mre.Set();
        }
    }
}
