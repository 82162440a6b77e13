/*
 * Three singleton states, one instance per entity type T, each holding a list of opportunities
 * built once in its private constructor. On every Update a state evaluates each opportunity, which
 * fires its actions at random: the global state now and then sends a message, while Idle and
 * Wander now and then switch to each other and send a message. Because one instance serves every
 * entity of type T, the states keep no per-entity data and receive the entity on each call.
 */
namespace ai_library {
    using UnityEngine;
    using System.Collections.Generic;

    #region GlobalMessagingState 

    public class GlobalMessagingState<T> : IState<T> where T : IEntity, IEntityStateMachine<T> {
        // Opportunity of Switching States here
        List<IOpportunity<T>> m_opportunities;

        /// <summary>
        /// Runs from the static instance initializer, so a StateException thrown here reaches
        /// callers as a TypeInitializationException on their first access to Instance.
        /// </summary>
        private GlobalMessagingState() {
            m_opportunities = new List<IOpportunity<T>>();
            try {
                // Runs SendMsgRand with a 1-in-10 chance on each Update.
                m_opportunities.Add(OpportunityBuilder<T>.Build(
                    ConditionTypes.RandomRange_0_10,
					new ActionTypes[] {ActionTypes.SendMsgRand}
				));
            }
            catch(OpportunityBuilderException e) {
                throw new StateException(e.ToString());
            }
        }

        private static readonly GlobalMessagingState<T> instance = new GlobalMessagingState<T>();

        public static GlobalMessagingState<T> Instance {
            get { return instance; }
        }

        #region IState overrides 

        public void Enter(T t) {
			Debug.Log("GlobalMessagingState: Enter " + t.ID);
		}

		/// <summary>
		/// Each opportunity checks its condition and runs its own actions, so the bool result is
		/// not needed here; an OpportunityException is rewrapped as StateException for
		/// StateMachine.
		/// </summary>
		public void Update(T t, float dt) {
			Debug.Log("GlobalMessagingState: Update " + t.ID);
            try {
                foreach(var opportunity in m_opportunities)
                    opportunity.IsSatisfied(t);
            }
            catch (OpportunityException e) {
                throw new StateException(e.ToString());
            }
        }

		public void Exit(T t) {
			Debug.Log("GlobalMessagingState: Exit " + t.ID);
		}
		
		public bool OnMessage(T t, Message m) {
			Debug.Log("GlobalMessagingState: OnMessage:  Agent: " + t.ID + " Received message from: " + m.SenderId + " Message: " + m.Msg);
			// Returning false lets StateMachine pass the message on to the current state.
			return false;
		}

		#endregion IState overrides 
	}

    #endregion GlobalMessagingState 

    #region IdleState 

    public class IdleState<T> : IState<T> where T : IEntity, IEntityStateMachine<T> {
        // Opportunity of Switching States here
        List<IOpportunity<T>> m_opportunities;

		private IdleState() {
		    m_opportunities = new List<IOpportunity<T>>();
            try {
                // A 1-in-5 chance on each Update to run ChangeState_Wander and then SendMsgRand,
                // in that order.
                m_opportunities.Add(OpportunityBuilder<T>.Build(
                    ConditionTypes.RandomRange_0_5, 
					new ActionTypes[] {ActionTypes.ChangeState_Wander, ActionTypes.SendMsgRand}
				));
            }
            catch(OpportunityBuilderException e) {
                throw new StateException(e.ToString());
            }
        }

		private static readonly IdleState<T> instance = new IdleState<T>();

		public static IdleState<T> Instance {
			get { return instance; }
		}

		#region IState overrides 

		public void Enter(T t) {
			Debug.Log("IdleState: Enter " + t.ID);
		}

		public void Update(T t, float dt) {
			Debug.Log("IdleState: Update " + t.ID);
            try {
                foreach(var opportunity in m_opportunities)
                    opportunity.IsSatisfied(t);
            }
            catch (OpportunityException e) {
                throw new StateException(e.ToString());
            }
        }

		public void Exit(T t) {
			Debug.Log("IdleState: Exit " + t.ID);
		}
		
		public bool OnMessage(T t, Message m) {
			Debug.Log("IdleState: OnMessage:  Agent: " + t.ID + " Received message from: " + m.SenderId + " Message: " + m.Msg);
			// Returning true marks the message as handled, so StateMachine.ProcessMessage returns
			// true.
			return true;
		}

		#endregion IState overrides 
	}

	#endregion IdleState 

	#region WanderState 
	
	public class WanderState<T> : IState<T> where T : IEntity, IEntityStateMachine<T> {
		// Opportunity of Switching States here
        List<IOpportunity<T>> m_opportunities;

        private WanderState() {
		    m_opportunities = new List<IOpportunity<T>>();
            try {
                // A 1-in-5 chance on each Update to run ChangeState_Idle and then SendMsgRand;
                // together with IdleState this makes agents alternate between the two states.
                m_opportunities.Add(OpportunityBuilder<T>.Build(
                    ConditionTypes.RandomRange_0_5, 
					new ActionTypes[] {ActionTypes.ChangeState_Idle, ActionTypes.SendMsgRand}
				));
			}
            catch(OpportunityBuilderException e) {
                throw new StateException(e.ToString());
            }
		}

		private static readonly WanderState<T> instance = new WanderState<T>();

		public static WanderState<T> Instance {
			get { return instance; }
		}

		#region IState overrides 

		public void Enter(T t) {
			Debug.Log("WanderState: Enter " + t.ID);
		}

		public void Update(T t, float dt) {
			Debug.Log("WanderState: Update " + t.ID);
            try {
                foreach(var opportunity in m_opportunities)
                    opportunity.IsSatisfied(t);
            }
            catch (OpportunityException e) {
                throw new StateException(e.ToString());
            }
        }

		public void Exit(T t) {
			Debug.Log("WanderState: Exit " + t.ID);
		}
		
		public bool OnMessage(T t, Message m) {
			Debug.Log("WanderState: OnMessage:  Agent: " + t.ID + " Received message from: " + m.SenderId + " Message: " + m.Msg);
			// Returning true marks the message as handled, as in IdleState.
			return true;
		}

		#endregion IState overrides 
	}

	#endregion WanderState 
}
