/*
 * Maps ConditionTypes values to ICondition<T> objects, allocating a new RandomRangeCondition with
 * the range the enum value names on every call. Any value without a case leaves the result null,
 * and the factory then throws ConditionFactoryException instead of returning null.
 */
namespace ai_library {
    using System;

    #region ConditionFactoryException : Exception

    public class ConditionFactoryException : Exception {
        protected string message;
        public ConditionFactoryException(string message) {
            this.message = message;
        }

        public override string Message { get { return message; } }
        public override string ToString() { return "Condition Factory Exception: " + Message; }
    }

    #endregion ConditionFactoryException : Exception

    #region ConditionTypes

    public enum ConditionTypes {
        RandomRange_0_5,
		RandomRange_0_10,
	}

	#endregion ConditionTypes

	public static class ConditionFactory<T> where T : IEntity, IEntityStateMachine<T> {
        public static ICondition<T> Get(ConditionTypes conditionType) {
            ICondition<T> condition = null;
            switch(conditionType) {
                // RandomRange_0_10 passes about one call in ten and RandomRange_0_5 about one in
                // five, because the condition passes only when it draws 0.
                case ConditionTypes.RandomRange_0_10:
                    condition = new RandomRangeCondition<T>(0, 10);
                    break;
                case ConditionTypes.RandomRange_0_5:
                    condition = new RandomRangeCondition<T>(0, 5);
                    break;
            }

            // An undefined value such as (ConditionTypes)7 reaches this check with condition still
            // null.
            if (condition == null)
                throw new ConditionFactoryException("ConditionType " + conditionType + " not defined in factory");

            return condition;
        }
    }
}
