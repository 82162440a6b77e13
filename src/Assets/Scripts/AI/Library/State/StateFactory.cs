/*
 * Resolves StateTypes values to the shared singleton states for entity type T, so repeated calls
 * for one value return the same object. NoState has no case, so asking for it throws
 * StateFactoryException, as any unmapped value does.
 */
namespace ai_library {
    using System;

    #region StateFactoryException

    public class StateFactoryException : Exception {
        protected string message;
        public StateFactoryException(string message) {
            this.message = message;
        }

        public override string Message { get { return message; } }
        public override string ToString() { return "State Factory Exception: " + Message; }
    }

    #endregion StateFactoryException

    public enum StateTypes {
        NoState,
        GlobalMessagingState,
		IdleState,
        WanderState,
    }

    public static class StateFactory<T> where T : IEntity, IEntityStateMachine<T> {
        public static IState<T> Get(StateTypes stateType) {
            IState<T> state = null;
            switch(stateType) {
                case StateTypes.GlobalMessagingState:
                    // The first access to Instance runs the state's static initializer, which
                    // builds that state's opportunities.
                    state = GlobalMessagingState<T>.Instance;
                    break;
                case StateTypes.IdleState:
                    state = IdleState<T>.Instance;
                    break;
                case StateTypes.WanderState:
                    state = WanderState<T>.Instance;
                    break;
            }

            if (state == null)
                throw new StateFactoryException("StateType " + stateType + " not defined in factory");

            return state;
        }
    }
}
