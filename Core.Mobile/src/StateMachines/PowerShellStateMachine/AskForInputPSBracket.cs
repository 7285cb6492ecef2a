using System.Collections.Generic;
using Core.Mobile.Interfaces.ViewModel;
using System.Threading;
using Daldevel.NetworkManagement.WinRM.Models;
using Core.Mobile.Extensions;

namespace Core.Mobile.StateMachines.PowerShellStateMachine
{
    /// <summary>
    /// Collects array items one at a time as name[0], name[1] and so on until the user enters an
    /// empty line.
    /// </summary>
    public class AskForInputPSBracket : BaseState
    {
        readonly PowerShellSM powerShellSM;
        readonly IPowerShellRemoteConsoleSessionViewModel viewModel;
        readonly ManualResetEvent mre = new(false);
        public AskForInputPSBracket(StateMachine stateMachine) : base(stateMachine)
        {
            powerShellSM = (PowerShellSM)stateMachine;
            viewModel = powerShellSM.PowerShellRemoteConsoleSessionViewModel;
        }

        public override void Enter(object o, System.Action callback = null)
        {
            base.Enter(o);

            List<string> valueList = new List<string>();
            int i = 0;
            var propInfo = o as Daldevel.NetworkManagement.WinRM.Models.PSObject;

            var obj = new System.Collections.Hashtable();

            while (true)
            {
                viewModel.ReceiveData(propInfo.getProperty("name") + "[" + i + "]: ", false);
                mre.Reset();
                viewModel.AskForPrompt();
                mre.WaitOne();

                // Null input abandons the prompt without sending anything further.
                if (powerShellSM.InputValue == null) return;

                if (powerShellSM.InputValue == string.Empty)
                { 
                    break; 
                }

                valueList.Add(powerShellSM.InputValue);
                i++;
            }

            // The whole array is sent once the empty line ends it. For example, after "a", "b"
            // and an empty line it sends ["a","b"]; an empty line first sends an empty array.
            obj[propInfo.getProperty("name")] = valueList.ToArray();
            viewModel.WinRmConnection.send_prompt_response(viewModel.RunningCommandId, obj);

            // Switches the current state back to AskForInput without entering it, because its loop
            // over the prompt's fields further up the call stack is still running.
            powerShellSM.ChangeState(powerShellSM.AskForInputState, shouldEnter: false);
        }
     
        public override void Release()
        {
            base.Release();
            mre.Set();
        }
    }
}
