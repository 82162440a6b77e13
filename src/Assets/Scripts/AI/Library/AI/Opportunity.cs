/*
 * Pairs one condition with a list of actions: IsSatisfied tests the condition for an entity and
 * runs every action in list order only when it holds. Condition and action failures are rethrown
 * as OpportunityException, which is defined here with the same message pattern as the other
 * exceptions.
 */
namespace ai_library {
	using System;
	using System.Collections.Generic;

	#region OpportunityException : Exception

	public class OpportunityException : Exception {
		protected string message;
		public OpportunityException(string message) {
			this.message = message;
		}

		public override string Message { get { return message; } }
		public override string ToString() { return "Opportunity Exception: " + Message; }
	}

	#endregion OpportunityException : Exception

	public class Opportunity<T> : IOpportunity<T> where T : IEntity {

		#region IOpportunity<T> implementation 

		public List<IAction<T>> Actions { get; private set; }

        #endregion IOpportunity<T> implementation 

        private ICondition<T> m_condition;

		public Opportunity(ICondition<T> condition, List<IAction<T>> actions) {
			Actions = actions;
			m_condition = condition;
		}
		
		public bool IsSatisfied(T t) {
			try {
				// Returns true after running the actions, and false when the condition fails.
				if (m_condition.Condition(t)) {
					foreach (var action in Actions)
						action.Action(t);
					return true;
				}
			}
			catch (ConditionException e) {
				// Only ConditionException and ActionException are rewrapped, keeping the inner
				// exception's prefixed ToString text; any other exception passes through
				// unchanged.
				throw new OpportunityException(e.ToString());
			}
			catch (ActionException e) {
				throw new OpportunityException(e.ToString());
			}
			return false;
		}
	}
}
