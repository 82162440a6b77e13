/*
 * Defines the Condition<T> predicate delegate over an entity, and ConditionException, which keeps
 * its text in its own field and reports it with a "Condition Exception: " prefix.
 */
namespace ai_library {
    using System;

    #region ConditionException : Exception

    public class ConditionException : Exception {
        protected string message;
        public ConditionException(string message) {
            this.message = message;
        }

        public override string Message { get { return message; } }
        public override string ToString() { return "Condition Exception: " + Message; }
    }

    #endregion ConditionException : Exception

    #region delegate bool Condition<T>(T t)

    public delegate bool Condition<T>(T t);

    #endregion delegate bool Condition<T>(T t)
}
