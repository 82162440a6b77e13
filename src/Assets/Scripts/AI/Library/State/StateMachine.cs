/*
 * Per-owner finite state machine holding a current state, the state it replaced, and a global
 * state that runs alongside it. A transition exits the old state, remembers it when a previous
 * slot is supplied, and then enters the new one. Update and ProcessMessage consult the global
 * state before the current one. A StateException thrown by state code during transitions or
 * updates is rewrapped as StateMachineException.
 */
namespace ai_library {
    using System;
    
    public class StateMachineException : Exception {
        protected string message;
        public StateMachineException(string message) {
            this.message = message;
        }

        public override string Message { get { return message; } }
        public override string ToString() { return "State Machine Exception: " + Message; }
    }

    public class StateMachine<T> : IStateMachine<T> {
        private IState<T> m_currentState; // Pointer to the current state
        private IState<T> m_previousState; // Pointer to the last state
        private IState<T> m_globalState; // Pointer to the global state
        private T m_owner; // Pointer to the agent that owns this instance

        public StateMachine(T t) {
            m_owner = t;
        }

        // Get the current State
        public IState<T> CurrentState {
            get { return m_currentState; }
        }

        // Get GlobalState
        public IState<T> GlobalState {
            get { return m_globalState; }
        }

        /// <summary>
        /// Overload for slots that keep no history: the discarded local absorbs the old state, so
        /// global changes and reverts leave m_previousState untouched.
        /// </summary>
        private bool ChangeState(ref IState<T> currentState, IState<T> targetState) {
            IState<T> noState = null;
            return ChangeState(ref currentState, targetState, ref noState);
        }

        /// <summary>
        /// A null target returns false and changes nothing. Otherwise the old state, if any, gets
        /// Exit and is recorded as previous, then the target is stored and gets Enter. If Exit
        /// throws, both the previous slot and the current state stay as they were.
        /// </summary>
        private bool ChangeState(ref IState<T> currentState, IState<T> targetState, ref IState<T> previousState) {
            try {
                if (DoesStateExist(targetState)) {
                    // Check for a current state
                    if (DoesStateExist(currentState)) {
                        currentState.Exit(m_owner);
                        previousState = currentState;
                    }
                    // Transition to new state
                    currentState = targetState;
                    currentState.Enter(m_owner);
                    return true;
                }
            }
            catch(StateException e) {
                throw new StateMachineException(e.ToString());
            }
            return false;
        }


        #region Helper Methods 

        private bool DoesStateExist(IState<T> state) {
            return state != null;
        }

        #endregion Helper Methods 


        #region Public Methods 

        // Change to a new state
        public bool ChangeCurrentState(IState<T> state) {
            return ChangeState(ref m_currentState, state, ref m_previousState);
        }

        public bool ChangeGlobalState(IState<T> state) {
            return ChangeState(ref m_globalState, state);
        }

        // Check if there's a current state
        public bool HasCurrentState() {
            return DoesStateExist(m_currentState);
        }

        // Check if there's a current global state
        public bool HasGlobalState() {
            return DoesStateExist(m_globalState);
        }

        // Change back to previous state
        public bool RevertCurrentState() {
            // Reverting uses the history-free overload so the state being left does not overwrite
            // m_previousState, which is then cleared. Example: Idle to Wander, revert back to
            // Idle, then a second revert returns false until another ChangeCurrentState call.
            if (DoesStateExist(m_previousState)) {
                ChangeState(ref m_currentState, m_previousState);
                m_previousState = null;
                return true;
            }
            return false;
        }

        // Handle received message
        public bool ProcessMessage(Message m) {
            // messaging
            if (DoesStateExist(m_globalState) && m_globalState.OnMessage(m_owner, m))
                return true; // intercepted

            // The current state sees the message only when the global state is absent or returns
            // false; the first state to return true stops dispatch. Exceptions from OnMessage are
            // not rewrapped here.
            if (DoesStateExist(m_currentState) && m_currentState.OnMessage(m_owner, m))
                return true; // intercepted

            return false; // not intercepted
        }

        // Update both states
        public void Update(float dt) {
            // The global state updates first, then the current state; if the global state throws,
            // the current state is not updated this tick.
            try {
                if (DoesStateExist(m_globalState))
                    m_globalState.Update(m_owner, dt);
                if (DoesStateExist(m_currentState))
                    m_currentState.Update(m_owner, dt);
            }
            catch (StateException e) {
                throw new StateMachineException(e.ToString());
            }
        }
        #endregion Public Methods 
    }
}
