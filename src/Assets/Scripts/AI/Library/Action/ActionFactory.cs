/*
 * Maps ActionTypes values to IAction<T> objects, creating a new object on every call. The two
 * ChangeState values build a ChangeStateAction that targets Idle or Wander, and SendMsgRand builds
 * a SendMessageToRandomAgentAction carrying MessageTypes.Default. Values without a case leave the
 * result null and raise ActionFactoryException.
 */
namespace ai_library {
    using System;

	public class ActionFactoryException : Exception {
		protected string message;
		public ActionFactoryException(string message) {
			this.message = message;
		}

		public override string Message { get { return message; } }
        public override string ToString() { return "Action Factory Exception: " + Message; }
	}

	public enum ActionTypes {
		SendMsgRand,
		ChangeState_Idle,
		ChangeState_Wander,
	}

	public static class ActionFactory<T> where T : IEntity, IEntityStateMachine<T> {
		public static IAction<T> Get(ActionTypes actionType) {
			IAction<T> action = null;
			switch(actionType) {
				case ActionTypes.ChangeState_Idle:
					action = new ChangeStateAction<T>(StateTypes.IdleState, StateTypes.NoState);
					break;
				case ActionTypes.ChangeState_Wander:
					action = new ChangeStateAction<T>(StateTypes.WanderState, StateTypes.NoState);
					break;
                case ActionTypes.SendMsgRand:
                    action = new SendMessageToRandomAgentAction<T>(MessageTypes.Default);
                    break;
            }

            // An undefined value such as (ActionTypes)5 arrives here with action still null.
            if (action == null)
				throw new ActionFactoryException("ActionType " + actionType + " not defined in factory");

			return action;
		}
	}
}
