using System;

namespace Core.Mobile.StateMachines
{
    /// <summary>
    /// Holds one current state. Transitions run synchronously on the caller's thread, so a state
    /// entering another state nests inside its own Enter.
    /// </summary>
    public class StateMachine
    {
        private BaseState currentState;


        public void StartStateMachine()
        {
            currentState = GetInitialState();

            // GetInitialState returns null in the base class, so starting a plain StateMachine
            // enters nothing.
            currentState?.Enter(null);
        }

        /// <summary>
        /// Start working on state
        /// Could be anytime, really, but for now most state machine like state to be set-up after a state finishes.
        /// </summary>
        /// <param name="newState">State</param>
        /// <param name="o">The object could be anything, state could ask for data as string and convert object to his liking</param>
        /// <param name="shouldEnter">for testing purpose</param>
        /// <param name="shouldExit"> for testing purpose</param>
        public void ChangeState(BaseState newState, object o = null, bool shouldEnter = true, bool shouldExit = true, Action callback = null)
        {
            try
            {
                // release current state
                if (shouldExit)
                {
                    currentState.Exit();
                }
                
                // set new state
                currentState = newState;
                
                // init new state
                if (shouldEnter)
                {
                    currentState.Enter(o, callback);
                }
            }
            catch (Exception ex)
            {
                currentState = GetErrorState();
                currentState.Enter(ex, callback);
            }
        }

        public BaseState GetState()
        {
            return currentState;
        }

        protected virtual BaseState GetInitialState()
        {
            return null;
        }

        protected virtual BaseState GetErrorState()
        {
            return null;
        }
    }
}
