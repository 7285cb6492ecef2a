using System;

namespace Core.Mobile.StateMachines
{
    /// <summary>
    /// Base for all states. Every hook is empty, so subclasses override only the steps they need
    /// and calling base is harmless.
    /// </summary>
    public class BaseState
    {
        protected StateMachine stateMachine;

        public BaseState(StateMachine stateMachine)
        {
            this.stateMachine = stateMachine;
        }


        /// <summary>
        /// Right Now, transition between states are explicit
        /// </summary>
        /// <param name="o">the object could be anything, state could ask for data and convert object to his liking</param>
        /// <param name="onEntered">Action, call when entered state</param>
        public virtual void Enter(Object o, Action onEntered = null)
        {
        }

        public virtual void Exit()
        {
        }

        public virtual void Release()
        {
        }
    }
}
