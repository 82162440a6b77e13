/*
 * Assembles an opportunity from one condition type and any number of action types by looking each
 * one up in its factory. Factory failures are rewrapped in OpportunityBuilderException, so callers
 * of Build catch a single exception type.
 */
namespace ai_library {
    using System;
    using System.Collections.Generic;
	using UnityEngine;

	#region OpportunityBuilderException

	public class OpportunityBuilderException : Exception {
		protected string message;
		/// <summary>
		/// The text is kept in a field and returned by the overridden Message, because the base
		/// constructor is never given it.
		/// </summary>
		public OpportunityBuilderException(string message) {
			this.message = message;
		}

		public override string Message { get { return message; } }
		public override string ToString() { return "Opportunity Builder Exception: " + Message; }
	}

	#endregion OpportunityBuilderException

	public static class OpportunityBuilder<T> where T : IEntity, IEntityStateMachine<T> {
		public static IOpportunity<T> Build(ConditionTypes conditionType, params ActionTypes[] actionTypes) {
			try {
				ICondition<T> condition = ConditionFactory<T>.Get(conditionType);
				var actions = new List<IAction<T>>();
				foreach (var actionType in actionTypes) {
					var action = ActionFactory<T>.Get(actionType);
					// A factory that returns null for an action aborts the build. This exception
					// is not one of the types caught below, so it propagates unchanged.
					if (action == null)
						throw new OpportunityBuilderException("Failed to add Action");
					actions.Add(action);
				}
                // If no action types are passed, the opportunity is built with an empty action
                // list.
                return new Opportunity<T>(condition, actions);
			}
			catch (ConditionFactoryException e) {
				throw new OpportunityBuilderException(e.ToString());
			}
			catch (ActionFactoryException e) {
				throw new OpportunityBuilderException(e.ToString());
			}
		}
	}
}
