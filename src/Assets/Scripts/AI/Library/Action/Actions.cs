/*
 * Holds two actions, and each exposes its work as an Action<T> delegate bound in its constructor.
 * One swaps the owner's current state, global state or both, using states from StateFactory. The
 * other sends a message through MessageDispatcher to a randomly chosen registered entity other
 * than the owner. Failures in either surface as ActionException.
 */
namespace ai_library {
    using System;
    
    #region ChangeStateAction<T>

    public class ChangeStateAction<T> : IAction<T> where T : IEntity, IEntityStateMachine<T> {

        public ChangeStateAction(StateTypes state, StateTypes globalState) {
            State = state;
            GlobalState = globalState;
            // It is bound once here, so callers invoke Action without knowing the concrete class.
            Action = ChangeState;
        }

        #region IAction<T> implementation

        public Action<T> Action { get; private set; }

        #endregion IAction<T> implementation

        public StateTypes State { get; private set; }
        public StateTypes GlobalState { get; private set; }
        
        /// <summary>
        /// NoState leaves that slot untouched, so passing NoState for both does nothing. The
        /// current state is changed first; if that throws, the global state is not attempted.
        /// </summary>
        private void ChangeState(T t) {
            if (State != StateTypes.NoState) {
                IState<T> state = StateFactory<T>.Get(State);
                if (state == null)
                    throw new ActionException("ChangeStateAction: Can't Find State " + State);
                if (!t.StateMachine.ChangeCurrentState(state))
                    throw new ActionException("ChangeStateAction: Failed to change State " + State);
            }
            if (GlobalState != StateTypes.NoState) {
                IState<T> globalState = StateFactory<T>.Get(GlobalState);
                if (globalState == null)
                    throw new ActionException("ChangeStateAction: Can't Find GlobalState " + GlobalState);
                if (!t.StateMachine.ChangeGlobalState(globalState))
                    throw new ActionException("ChangeStateAction: Failed to change GlobalState " + GlobalState);
            }
        }
    }

    #endregion ChangeStateAction<T>

    #region SendMessageToRandomAgentAction<T>

    public class SendMessageToRandomAgentAction<T> : IAction<T> where T : IEntity {
        public SendMessageToRandomAgentAction(MessageTypes messageType, int delay) {
            m_messageType = messageType;
            m_delay = delay;
            Action = SendMessage;
        }

        public SendMessageToRandomAgentAction(MessageTypes messageType) : this(messageType, 0) {}
        
        #region IAction<T> implementation

        public Action<T> Action { get; private set; }

        #endregion IAction<T> implementation

        private MessageTypes m_messageType;
        private int m_delay;

        private void SendMessage(T t) {
            try {
                // The sender's own ID is passed as an exclusion, so an agent never picks itself;
                // with no other entity registered, this returns -1.
                var receiverId = EntityManager.Instance.FindRandomAgent(t.ID);
                var message = new Message(t.ID, receiverId, m_messageType, m_delay);
                MessageDispatcher.Instance.SendMessage(message);
            }
            catch (MessageDispatcherException e) {
                // Dispatcher errors, such as an unregistered receiver, are rewrapped so that
                // callers of actions only need to handle ActionException.
                throw new ActionException(e.ToString());
            }
        }
    }

    #endregion SendMessageToRandomAgentAction<T>
}
